// Stand-in for the Unity engine (renderers, assets, camera, particles, animation, physics, audio).
// This is not Unity: rendering, collisions and audio output are not rebuilt; these are plain holders of the values the scripts set,
// but for a body's motion under gravity and an Animator's clip end event.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		Material material;
		public Material sharedMaterial { get { return material ?? (material = new Material()); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Material : Object
	{
		internal readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
	}

	public class Sprite : Object
	{
		public Bounds bounds { get; internal set; }
	}

	public class Texture2D : Object
	{
		readonly int width, height;
		readonly Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		// 範囲の外は繰り返し (Unity の既定の wrapMode)
		public void SetPixel(int x, int y, Color color) { pixels[(int)Mathf.Repeat(y, height) * width + (int)Mathf.Repeat(x, width)] = color; }
		public void Apply() { }

		// 非圧縮の RGBA PNG を書き出す
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					var c = pixels[y * width + x];
					foreach (var v in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)(Mathf.Clamp01(v) * 255f + 0.5f));
				}
			}
			var data = raw.ToArray();
			var z = new MemoryStream();
			z.WriteByte(0x78); z.WriteByte(0x01);
			using (var d = new DeflateStream(z, CompressionLevel.Fastest, true)) d.Write(data, 0, data.Length);
			uint a = 1, b = 0;
			foreach (var v in data) { a = (a + v) % 65521; b = (b + a) % 65521; }
			WriteBE(z, (b << 16) | a);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var ihdr = new MemoryStream();
			WriteBE(ihdr, (uint)width); WriteBE(ihdr, (uint)height);
			ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
			Chunk(png, "IHDR", ihdr.ToArray());
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void WriteBE(Stream s, uint v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4); }
		static void Chunk(Stream s, string type, byte[] data)
		{
			WriteBE(s, (uint)data.Length);
			var td = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			s.Write(td, 0, td.Length);
			uint crc = 0xFFFFFFFF;
			foreach (var v in td) { crc ^= v; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			WriteBE(s, ~crc);
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class ScriptableObject : Object { }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get { return (Camera)World.AllComponents(typeof(Camera)).FirstOrDefault(c => c.gameObject.tag == "MainCamera" && ((Camera)c).enabled); }
		}

		/// <summary>
		/// Treats every camera as orthographic and unrotated, adding p.z to the camera's z; Unity
		/// uses the camera's projection and rotation.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			float h = orthographicSize * 2f, w = h * Screen.width / Screen.height;
			var pos = transform.position;
			return new Vector3(pos.x + (p.x - 0.5f) * w, pos.y + (p.y - 0.5f) * h, pos.z + p.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z)); }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), transform.rotation * Vector3.forward); }
	}

	public class ParticleSystem : Component
	{
		public float startLifetime = 5f, startSpeed = 5f, startSize = 1f;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	/// <summary>クリップは描かない。ホストが入れた長さだけ再生したら、クリップの最後のアニメーションイベントを送る (有効になるたび初めから)</summary>
	public class Animator : Behaviour
	{
		public float clipLength;
		public string clipEndEvent;
		internal float played;

		internal void Advance()
		{
			if (clipEndEvent == null || played > clipLength) return;
			played += Time.deltaTime;
			if (played > clipLength) gameObject.SendMessage(clipEndEvent);
		}
	}

	public class Animation : Behaviour
	{
		/// <summary>
		/// Always returns true and plays nothing; Unity returns false when there is no default clip
		/// to play.
		/// </summary>
		public bool Play() { return true; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public bool isKinematic;
		// 質量 1 の物体に 1 回の FixedUpdate の間かかる力
		public void AddForce(Vector2 force) { velocity += force * Time.fixedDeltaTime; }

		// 物理の 1 ステップ: 重力 (Physics2D.gravity × gravityScale 1) で速度が変わり、速度と角速度で動く。衝突は解かない
		internal void Step()
		{
			if (isKinematic) return;
			velocity += new Vector2(0f, -9.81f) * Time.fixedDeltaTime;
			transform.position += (Vector3)(velocity * Time.fixedDeltaTime);
			transform.Rotate(Vector3.forward, angularVelocity * Time.fixedDeltaTime);
		}
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
	}

	/// <summary>接触の情報。物理演算はないので、ホストが埋めて OnCollisionEnter2D で送る</summary>
	public class Collision2D
	{
		public GameObject gameObject { get; set; }
		public Transform transform { get { return gameObject.transform; } }
		public ContactPoint2D[] contacts { get; set; }
		public Vector2 relativeVelocity { get; set; }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		// 有効な BoxCollider の箱とだけ当たり判定する(回転は無視)
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float best = float.MaxValue;
			foreach (BoxCollider box in World.AllComponents(typeof(BoxCollider)))
			{
				if (!box.enabled) continue;
				var s = box.transform.lossyScale;
				var c = box.transform.TransformPoint(box.center);
				var half = Vector3.Scale(box.size, s) * 0.5f;
				float tMin = 0f, tMax = float.MaxValue;
				var o = new[] { ray.origin.x, ray.origin.y, ray.origin.z };
				var d = new[] { ray.direction.x, ray.direction.y, ray.direction.z };
				var lo = new[] { c.x - Math.Abs(half.x), c.y - Math.Abs(half.y), c.z - Math.Abs(half.z) };
				var hi = new[] { c.x + Math.Abs(half.x), c.y + Math.Abs(half.y), c.z + Math.Abs(half.z) };
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					if (Math.Abs(d[i]) < 1e-7f) { miss = o[i] < lo[i] || o[i] > hi[i]; continue; }
					float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
					tMin = Math.Max(tMin, Math.Min(t1, t2)); tMax = Math.Min(tMax, Math.Max(t1, t2));
					miss = tMin > tMax;
				}
				// An origin inside a box gives tMin 0 and counts as a hit here, whereas Unity's
				// Physics.Raycast does not report colliders that contain the ray's origin.
				if (!miss && tMin < best) { best = tMin; hit.collider = box; }
			}
			return hit.collider != null;
		}
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	/// <summary>音は出さない。clip の長さだけ(ループなら止めるまで)再生中になる</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		bool playing;
		float startTime;
		public bool isPlaying
		{
			// With loop set, this reports playing even when clip is null, where Unity would play
			// nothing and report false.
			get { return playing && (loop || (clip != null && Time.unscaledTime - startTime < clip.length)); }
		}
		public void Play() { playing = true; startTime = Time.unscaledTime; }
		public void Stop() { playing = false; }
	}
}
