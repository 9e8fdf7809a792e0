/*
 * Builds map textures from a static map web service. Start runs only the square-loading test,
 * which fetches a tile through GoogleStaticMapLoader and copies its texel grid into a new sprite
 * on the Canvas. Two other coroutines download an image to the temporary cache folder and rebuild
 * a texture from it. One uses LoadImage directly, and the other goes through TextureAsyncLoader,
 * which spreads the per-pixel copy over several frames.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UniRx;
using UniRx.Async;
using UnityEngine;
using UnityEngine.UI;

public class MapTilingStartup : MonoBehaviour
{
	public class TextureAsyncLoader
	{
		/// <summary>
		/// Holds the raw pixel bytes, four per pixel; Do reads width × height × 4 of them, so a
		/// shorter file throws an index exception.
		/// </summary>
		private byte[] input_;

		private Point<int> size_;

		/// <summary>
		/// Seconds of work allowed per frame before Do yields.
		/// </summary>
		private float timeLimit_;

		public Texture2D Result
		{
			get;
			private set;
		}

		public TextureAsyncLoader(string inputPath, int width, int height, float timeLimit)
		{
			input_ = File.ReadAllBytes(inputPath);
			size_ = new Point<int>(width, height);
			timeLimit_ = timeLimit;
		}

		public IEnumerator Do()
		{
			Texture2D texture = new Texture2D(size_.x_, size_.y_);
			RealTimer timer = new RealTimer();
			for (int count = 0; count < 25; count++)
			{
				int byteIndex = 0;
				foreach (int y in Enumerable.Range(0, size_.y_))
				{
					foreach (int x in Enumerable.Range(0, size_.x_))
					{
						// Each pixel's bytes are read alpha first, then red, green and blue; for
						// example, bytes 4 to 7 fill pixel (1, 0) when the width exceeds one.
						Color32 color = new Color32(input_[byteIndex + 1], input_[byteIndex + 2], input_[byteIndex + 3], input_[byteIndex]);
						texture.SetPixel(x, y, color);
						byteIndex += 4;
					}
					// The time budget is checked after each row; once it is exceeded, the
					// coroutine waits a frame and restarts the timer.
					if (timeLimit_ <= (float)timer.Elapsed)
					{
						yield return null;
						timer.Restart();
					}
				}
			}
			texture.Apply();
			// Result stays null until every pass has finished.
			Result = texture;
		}
	}

	private void Start()
	{
		StartCoroutine(LoadSquareTest());
	}

	private IEnumerator Useless()
	{
		string filePath = Path.Combine(Application.temporaryCachePath, "useless.png");
		// Downloads a fixed map image, stores it as PNG in the temporary cache folder, then reads
		// the file back into a sprite under the Canvas.
		yield return ObservableWWW.GetWWW(GoogleStaticMapLoader.Host + "/maps/api/staticmap?&center=35.731773%2C139.728223&zoom=17&size=640x640&sensor=false&format=jpg&maptype=terrain&style=feature:all|element:labels|visibility:off").Do(delegate(WWW www)
		{
			File.WriteAllBytes(filePath, www.texture.EncodeToPNG());
		}).StartAsCoroutine();
		byte[] png = File.ReadAllBytes(filePath);
		Texture2D texture = new Texture2D(0, 0);
		texture.LoadImage(png);
		Image image = new GameObject("Image", typeof(Image)).GetComponent<Image>();
		image.transform.SetParent(GameObject.Find("Canvas").transform, worldPositionStays: false);
		image.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.zero);
	}

	private IEnumerator AsyncTest()
	{
		string filePath = Path.Combine(Application.temporaryCachePath, "text.png");
		yield return ObservableWWW.GetWWW(GoogleStaticMapLoader.Host + "/maps/api/staticmap?&center=35.731773%2C139.728223&zoom=17&size=640x640&sensor=false&maptype=terrain&style=feature:all|element:labels|visibility:off").Do(delegate(WWW www)
		{
			File.WriteAllBytes(filePath, www.texture.GetRawTextureData());
		}).StartAsCoroutine();
		// The per-frame budget is half the fixed timestep; the file holds GetRawTextureData output
		// and is read back as 640 × 640.
		TextureAsyncLoader asyncLoader = new TextureAsyncLoader(filePath, 640, 640, Time.fixedDeltaTime * 0.5f);
		yield return Observable.FromCoroutine(asyncLoader.Do).StartAsCoroutine();
		Image image = new GameObject("Image", typeof(Image)).GetComponent<Image>();
		image.transform.SetParent(GameObject.Find("Canvas").transform, worldPositionStays: false);
		Texture2D texture = asyncLoader.Result;
		image.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.zero);
	}

	private IEnumerator LoadSquareTest()
	{
		GoogleStaticMapLoader loader = new GoogleStaticMapLoader();
		// Requests a 512 × 512 square at zoom 18 around a fixed location.
		using (GoogleStaticMapLoader.LoadSquareRequest sync = loader.LoadSquare(new Location(35.698109, 139.708588), 18, new Point<int>(512, 512), 2000.0))
		{
			yield return sync;
			if (sync.Result != null)
			{
				GoogleStaticMapLoader.LoadSquareRequest.Success result = sync.Result;
				Image image = new GameObject("image").AddComponent<Image>();
				image.transform.SetParent(GameObject.Find("Canvas").transform, worldPositionStays: false);
				// Copies texels_ into a new texture, reading it as [row, column], then applies the
				// texture once and sizes the image to match it.
				Texture2D texture = new Texture2D(result.texels_.GetLength(0), result.texels_.GetLength(1));
				foreach (int y in Enumerable.Range(0, texture.height))
				{
					foreach (int x in Enumerable.Range(0, texture.width))
					{
						texture.SetPixel(x, y, result.texels_[y, x]);
					}
				}
				texture.Apply();
				image.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.zero);
				image.SetNativeSize();
			}
		}
	}
}
