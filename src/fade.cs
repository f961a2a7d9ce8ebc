using UnityEngine;

// Затемнение экрана: при старте сцены из черного в прозрачное, затем выключается;
// включенное снова - в черное, и state = 3 (ждет start.cs)
public class fade : MonoBehaviour
{
	public int state;
	public float speed = 1f;
	
	void Update ()
	{
		SpriteRenderer sprite = GetComponent<SpriteRenderer> ();
		Color color = sprite.color;
		if (state == 0) {
			color.a = Mathf.Clamp01 (color.a - speed * Time.deltaTime);
			if (color.a <= 0) {
				state = 1;
				gameObject.SetActive (false);
			}
		} else if (state < 3) {
			state = 2;
			color.a = Mathf.Clamp01 (color.a + speed * Time.deltaTime);
			if (color.a >= 1)
				state = 3;
		}
		sprite.color = color;
	}
}
