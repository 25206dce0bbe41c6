using UnityEngine;
using System.Collections;

// Loads the picture of a friend, a chip or a request: a Sprite or Texture2D as it is, or a URL (a Facebook
// picture) downloaded. The coroutine leaves the result in sp; a blank sprite when the picture can't be had.
public class SpriteLoader : MonoBehaviour {

	public static SpriteLoader instance;

	[HideInInspector]
	public Sprite sp;

	void Awake() {
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public IEnumerator LoadSprite(object image) {
		sp = null;

		if (image is Sprite) {
			sp = (Sprite)image;
		}
		else if (image is Texture2D) {
			sp = FromTexture((Texture2D)image);
		}
		else if (image is string && !string.IsNullOrEmpty((string)image)) {
			WWW www = new WWW((string)image);
			yield return www;

			if (string.IsNullOrEmpty(www.error)) {
				sp = FromTexture(www.texture);
			}
			else {
				Debug.Log("[SpriteLoader] " + (string)image + ": " + www.error);
			}
		}

		if (sp == null) {
			sp = new Sprite();
		}
	}

	public void Clean() {
		sp = null;
	}

	private Sprite FromTexture(Texture2D texture) {
		if (texture == null || texture.width <= 0 || texture.height <= 0) {
			return null;
		}
		return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);
	}
}
