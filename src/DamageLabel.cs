using UnityEngine;

public class DamageLabel : MonoBehaviour 
{
	/// <summary>
	/// The period, in seconds, that the <see cref="DamageLabel"/> is displayed with full opacity.
	/// </summary>
	public float activePeriod = 2.0f;
	
	/// <summary>
	/// The amount of time, in seconds,  that it takes for the <see cref="DamageLabel"/> to fade from full opacity to invisible 
	/// </summary>
	public float fadeDuration = 1.0f;
	
	/// <summary>
	/// The speed, in units per second, at which the label rises from its original position.
	/// </summary>
	public float riseSpeed = 0.5f;
	
	/// <summary>
	/// The scale multiplier applied to the text before display.
	/// </summary>
	public float textScale = 1.0f;
	
	/// <summary>
	/// The game skin used to set the style of the Label.
	/// </summary>
	public GUISkin skin;
	
	private Rect drawRect;		// <summary>The position and dimensions at which the label is displayed.
	private GUIStyle style;		// <summary>The style used to draw the label.</summary>
	private string score;
	private Color currentColor = Color.white;
	private Color targetColor;
	private float elapsedTime;
	private Matrix4x4 scalingMatrix;
	private float internalTextScale = 1.0f;
	
	private void Awake()
	{
		style = skin.GetStyle("ExplosionScore");
		
		scalingMatrix = new Matrix4x4();
		targetColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	}
	
	private void Update()
	{
		elapsedTime += Time.deltaTime;
		// Lowering y raises the label. The rect is drawn through the scaling matrix, so on screen
		// it rises riseSpeed times the scale per second.
		drawRect.y -= Time.deltaTime * riseSpeed;
		
		if (elapsedTime > activePeriod)
		{
			// With activePeriod 2 and fadeDuration 1, alpha is 0.5 at 2.5 s. Only alpha changes,
			// and Color.Lerp clamps, so the label stays transparent afterwards.
			currentColor = Color.Lerp(Color.white, targetColor, (elapsedTime-activePeriod)/fadeDuration);
		}	
	}
	
	/// <summary>
	/// Displays the score centered at the given screen position.
	/// </summary>
	public void OnDisplayExplosionScore(Vector3 initialPosition, float score)
	{
		// setup text properties
		this.score = ((int)score).ToString();
		// A score of 200 gives 0.5 and 800 gives 2; values beyond these clamp. The translation
		// below subtracts half the scaled size and flips y with Screen.height, centring the text
		// on a bottom-left-origin screen point.
		internalTextScale = textScale * Mathf.Clamp(score /400, 0.5f, 2.0f);
		
		// size the label to fit the score text
		Vector2 textSize = style.CalcSize(new GUIContent(this.score));
		
		// it will be scaled about the center of the text, so the scale needs to be accounted for
		// in the x and y offset
		Vector2 scaledSize = textSize* internalTextScale;
		
		// define a rectangle the same size as the text
		drawRect = new Rect(0, 0, textSize.x, textSize.y);

		// draw the rectangle with it's center at the initial position
		scalingMatrix.SetTRS(new Vector3(initialPosition.x - scaledSize.x/2, Screen.height - initialPosition.y - scaledSize.y/2, 0),
			Quaternion.identity, new Vector3(internalTextScale, internalTextScale, 1));
		
		// Lifetime equals display plus fade, so the object is removed once it is fully
		// transparent.
		Destroy(gameObject, activePeriod + fadeDuration);
		elapsedTime = 0;
	}


	/// <summary>
	/// renders the label.
	/// </summary>
	private void OnGUI()
	{
		GUI.matrix = scalingMatrix;
		GUI.color = currentColor;

		GUI.Label(drawRect, score.ToString(), style);
	}
}
