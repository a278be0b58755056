using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// On the play camera. The player draws a straight line by pressing, dragging and releasing the
/// mouse button or one finger; the line follows the drag and on release becomes a solid line
/// tagged "DrawLine". In EditPlay each finished line is also recorded as the solution.
/// </summary>
public class DrawingMouseLine : MonoBehaviour {

	/// <summary>
	/// The number of lines finished in this scene.
	/// </summary>
	public int numLines;

	private GameObject currentLine;
	private LineRenderer lineRenderer;
	private Vector3 startPos;

	const float lineWidth = 0.15f;

	void Update () {
		// Touch input is read when there is any, so a touch is not handled a second time as a
		// mouse press.
		if(Input.touchCount == 1)
		{
			Touch finger = Input.GetTouch(0);
			if(finger.phase == TouchPhase.Began)
			{
				StartLine(finger.position);
			}
			else if(finger.phase == TouchPhase.Moved)
			{
				MoveLine(finger.position);
			}
			else if(finger.phase == TouchPhase.Ended)
			{
				EndLine(finger.position);
			}
		}
		else if(Input.touchCount == 0)
		{
			if(Input.GetMouseButtonDown(0))
			{
				StartLine(Input.mousePosition);
			}
			else if(Input.GetMouseButton(0))
			{
				MoveLine(Input.mousePosition);
			}
			if(Input.GetMouseButtonUp(0))
			{
				EndLine(Input.mousePosition);
			}
		}
	}

	/// <summary>
	/// Screen point to world units on the 2D plane.
	/// </summary>
	Vector3 ToWorld(Vector3 screenPos)
	{
		Vector3 worldPos = Camera.main.ScreenToWorldPoint(screenPos);
		return new Vector3(worldPos.x, worldPos.y, 0);
	}

	void StartLine(Vector3 screenPos)
	{
		startPos = ToWorld(screenPos);
		currentLine = new GameObject("Line");
		lineRenderer = currentLine.AddComponent<LineRenderer>();
		lineRenderer.useWorldSpace = true;
		lineRenderer.SetVertexCount(2);
		lineRenderer.SetWidth(lineWidth, lineWidth);
		lineRenderer.SetPosition(0, startPos);
		lineRenderer.SetPosition(1, startPos);
	}

	void MoveLine(Vector3 screenPos)
	{
		if(currentLine == null)
		{
			return;
		}
		lineRenderer.SetPosition(1, ToWorld(screenPos));
	}

	/// <summary>
	/// Gives the line a box collider along it: the object sits at the midpoint, turned to the
	/// line's angle, and the box is as long as the line and as thick as it is drawn. A release
	/// where the press was makes no line.
	/// </summary>
	void EndLine(Vector3 screenPos)
	{
		if(currentLine == null)
		{
			return;
		}
		Vector3 endPos = ToWorld(screenPos);
		GameObject line = currentLine;
		currentLine = null;

		if(endPos == startPos)
		{
			Destroy(line);
			return;
		}

		lineRenderer.SetPosition(1, endPos);

		float length = Vector3.Distance(startPos, endPos);
		float angle = Mathf.Atan2(endPos.y - startPos.y, endPos.x - startPos.x) * Mathf.Rad2Deg;
		line.transform.position = (startPos + endPos) / 2;
		line.transform.rotation = Quaternion.Euler(0, 0, angle);
		BoxCollider2D box = line.AddComponent<BoxCollider2D>();
		box.size = new Vector2(length, lineWidth);
		line.tag = "DrawLine";
		numLines++;

		if(SceneManager.GetActiveScene().name == "EditPlay" && RecordSolution.create)
		{
			RecordSolution.Record(startPos, endPos);
		}
	}
}
