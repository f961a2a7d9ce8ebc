// Общие значения и тексты игры
public static class Global
{
	// 0 English, 1 Русский
	public static int Select_Language = 0;

	/// <summary>
	/// Each pair holds English at index 0 and Russian at index 1, the two values Select_Language
	/// takes.
	/// </summary>
	public static string[] str_start = {"Start", "Старт"};
	/// <summary>
	/// Has two placeholders, {0} and {1}, unlike str_bay and str_shop_moneyno below, which take
	/// one.
	/// </summary>
	public static string[] str_name_score = {"{0}: {1} points", "{0}: {1} очков"};
	public static string[] str_alert = {"Exit", "Выход"};
	public static string[] str_you_sure = {"Are you sure?", "Вы уверены?"};
	public static string[] str_quit = {"Quit", "Выйти"};
	public static string[] str_return = {"Return", "Вернуться"};
	public static string[] str_lider = {"Leaderboard", "Лидеры"};

	/// <summary>
	/// These have one Russian form only and do not follow Select_Language.
	/// </summary>
	public static string str_windows = "Лучшие игроки";
	public static string str_next = "Далее";
	public static string str_back = "Назад";
	public static string str_priglasit = "Пригласить";
	public static string str_nawall = "На стену";
	public static string str_send3 = "Играю в шарики, присоединяйся!";
	public static string str_send4 = "Дарю тебе подарок!";
	public static string str_shop_sebepodarok = "Подарок себе";
	public static string str_bay = "Купить {0}";
	public static string str_shop_moneyno = "Не хватает монет: {0}";

	/// <summary>
	/// These are public statics, so the host's global command can set any int, bool or string field
	/// here by name.
	/// </summary>
	public static int num_score = 0;
	public static int num_monet = 0;
	public static int num_visits = 0;
	public static int social_game = 0;
	public static int pod_level = 0;
	public static bool star_send = false;

	public static string vk_id = "";
	public static string vk_name = "";
	public static string vk_photo = "";

	// друзья с приложением; +15 чтоб страница за последним другом не вышла за массив
	public static int frends_num = 0;
	/// <summary>
	/// SocialManager.GetFriendsInfo fills these from index 0 and caps frends_num at 515 - 15 = 500.
	/// </summary>
	public static string[] frends_foto = new string[515];
	public static string[] frends_id = new string[515];
	public static string[] frends_name = new string[515];
}
