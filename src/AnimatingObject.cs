/*
 * Animates a quad by swapping its mesh among precomputed frames, each holding one tile's UVs from
 * a sprite sheet. Initialise builds the meshes once and then draws a frame. Update either plays a
 * frame sequence once or loops it. DrawFrame assigns the chosen mesh to the MeshFilter.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimatingObject : MonoBehaviour {


	public float frameDelay = 0.05f;
	public float tileWidth = 83;
	public float tileHeight = 110;
	public float tileSheetPixelWidth = 256;
	public float tilesAcross = 2;

	/// <summary>
	/// Entries are sheet frame numbers; PlayOnce and the Update playback index into this array, not
	/// into frameMeshes.
	/// </summary>
	public int[] animationFrames;
	private int numberOfFrames;

	public bool autoPlay = false;
	private int currentFrameIndex = 0;

	/// <summary>
	/// A value of -1 draws nothing at start, because DrawFrame ignores -1.
	/// </summary>
	public int curFrame = -1;
	private float animationTimer = 0;
	private MeshFilter meshFilter;
	private Mesh[] frameMeshes;

	private static Vector3[] vertexs = new Vector3[] {new Vector3(-0.5f,-0.5f,0),
		new Vector3(0.5f,0.5f,0),
		new Vector3(0.5f,-0.5f,0),
		new Vector3(-0.5f,0.5f,0)};

	// triangles indexes
	private static int[] indexs = new int[] {0,1,2,1,0,3};

	//uv coordinates for each sprite 
	private Vector2[] uvs = new Vector2[] {Vector2.one,
		Vector2.one,
		Vector2.one,
		Vector2.one
	};

	public bool randomStartFrame = false;

	public bool isInitialised = false;
	private bool playOnce = false;

	void Start () {
		Initialise ();
	}



	void Initialise() {
		if (isInitialised) {
			return;
		}
	
		if (meshFilter == null) {
			meshFilter = GetComponent<MeshFilter>();
		}

		// Determine how many Frames there are

		// Frame count is the tiles across a row times the whole rows down the sheet; the defaults
		// give 2 × (int)(256/110) = 2 × 2, so 4 frames.
		numberOfFrames = (int)tilesAcross * (int)(tileSheetPixelWidth / tileHeight);

		frameMeshes = new Mesh[numberOfFrames];
		// Tiles run left to right, then down a row: with the defaults, frame 3 gives xPos 1 and
		// yPos 1.
		for (int i = 0; i < numberOfFrames; ++i) {
			frameMeshes[i] = new Mesh();
			frameMeshes[i].vertices = vertexs;
			frameMeshes[i].SetTriangles(indexs,0);

			frameMeshes[i].RecalculateNormals();

			//readjust the uv base on the sprite index
			float pixStartX = 0;
			float pixStartY = 0;
			float pixEndX = 0;
			float pixEndY = 0;

			int xPos = i % (int)tilesAcross;
			int yPos = i / (int)tilesAcross;

			pixStartX = xPos * tileWidth;
			pixStartY = yPos * tileHeight;

			pixEndX = pixStartX + tileWidth;
			pixEndY = pixStartY + tileHeight;

			float texStartX = pixStartX / tileSheetPixelWidth;
			float texEndX = texStartX + (pixEndX - pixStartX) / tileSheetPixelWidth;
	
			// V runs up from the bottom of the texture, so rows are counted from the top edge; for
			// frame 3, pixEndY is 220 and texStartY is (256-220)/256, about 0.14.
			float texStartY = (tileSheetPixelWidth - pixEndY) / tileSheetPixelWidth;
			float texEndY = texStartY + (pixEndY - pixStartY) / tileSheetPixelWidth;

			uvs[0] = new Vector2(texStartX, texStartY);
		
			uvs[1] = new Vector2(texEndX, texEndY);
			uvs[2] = new Vector2(texEndX, texStartY);
			uvs[3] = new Vector2(texStartX, texEndY);

			frameMeshes[i].uv = uvs;

			frameMeshes[i].name = "animFrameQuad";
		}

		isInitialised = true;

		if (randomStartFrame) {
			int frameNum = Random.Range(0, numberOfFrames);
			DrawFrame(frameNum);
		} else {
			DrawFrame(curFrame);
		}
	}

	void Update () {
		Initialise ();
		// Steps forward and stops after the last entry without wrapping. If autoPlay is also set,
		// both branches advance the same timer and index.
		if (playOnce) {
			animationTimer += Time.deltaTime;
			if (animationTimer > frameDelay) {
				animationTimer = 0;
				currentFrameIndex++;

				if (currentFrameIndex >= animationFrames.Length) {
					playOnce = false;	
				} else {
					DrawFrame (animationFrames [currentFrameIndex]);
				}
	
			}
		}

		if (autoPlay) {
			animationTimer += Time.deltaTime;
			if (animationTimer > frameDelay) {
			
				animationTimer = 0;
				currentFrameIndex++;

				if (currentFrameIndex >= animationFrames.Length) {
					currentFrameIndex = 0;
				}

		
			}

			// Redraws on every Update, not only when the index changes.
			DrawFrame (animationFrames [currentFrameIndex]);
		}
	}

	/// <summary>
	/// The fromFrame argument indexes animationFrames, so it must be below its length.
	/// </summary>
	public void PlayOnce(int fromFrame = 0) {
		currentFrameIndex = fromFrame;
		DrawFrame (animationFrames [currentFrameIndex]);
		playOnce = true;
	}

	public void DrawFrame(int frameToDraw) {

		// When frameMeshes is null, clearing the flag makes Initialise rebuild the meshes before
		// any frame is drawn.
		if (frameMeshes == null) {
			isInitialised = false;
		}

		Initialise ();

		if (frameToDraw != -1) {
			// Out-of-range frame numbers are silently ignored, and curFrame keeps its old value.
			if (frameToDraw < frameMeshes.Length) {
		
				if (meshFilter == null) {
					meshFilter = GetComponent<MeshFilter>();
				}
				// Outside play mode, setting sharedMesh avoids the per-object mesh copy that Unity
				// makes when the mesh property is set.
				if (Application.isPlaying) {
					meshFilter.mesh = frameMeshes[frameToDraw];
				} else {
					meshFilter.sharedMesh = frameMeshes[frameToDraw];

				}
				curFrame = frameToDraw;
			}
		}
	}
}
