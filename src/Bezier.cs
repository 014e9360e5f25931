/*
 * Moves a point along a chain of cubic Bezier segments built from points that each have a centre
 * and two handles. RecalculateBezier first moves the points with any change in the object's
 * position, scale or rotation. It then samples each segment to store running distances in the
 * points and in totalDistance. Evaluate uses those distances to pick a segment for a fraction of
 * the path and hands it to EvaluatePart. Points can be saved to and loaded from XML files.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class Bezier : MonoBehaviour {
	//Создает точки для последующего создания случайного движения для врагов
	public System.Func <int, List<BezierPoint>> bezierRandom;

	//Конец безье
	public System.Action endBezier;

	//Точки гибкого движения
	public List<BezierPoint> bezierPoints;

	//Повторяет ли цикл
	public bool Loop;

	//Общая длина траектории
	[System.NonSerialized]
	public float totalDistance;

	/// <summary>
	/// Scratch control points for EvaluatePart, overwritten on every call.
	/// </summary>
	private Vector3 P0;
	private Vector3 P1;
	private Vector3 P2;
	private Vector3 P3;
	private float lastCoef;

	/// <summary>
	/// Transform as seen at the last recalculation; later differences from it are applied to every
	/// point.
	/// </summary>
	private Vector3 myLastPosition;
	private Vector3 myLastScale;
	private Quaternion myLastRotation;
	private bool transformRecorded;

	//Color of the trajectory
	public Color gizmoColor = Color.green;
	/// <summary>
	/// BezierpartCalculate measures 49 chords between 50 evenly spaced parameter values per
	/// segment.
	/// </summary>
	private float accuracy = 50f;

	//Имя для сохранения Bezier-а
	public string bezierName;
	//Имя Bezier-а для загрузки
	public string loadBezierName;

	//Start is called once
	void Start()	{
		RecalculateBezier(false);
	}

	//Создь случайного Bezier
	public void MakeRandomBezier(int count) {
		// Without a bezierRandom delegate the path stays empty.
		bezierPoints = new List<BezierPoint>();
		Loop = false;
		if(bezierRandom != null) {
			bezierPoints = bezierRandom.Invoke(count);
		}
		RecalculateBezier(false);
	}

	public void makeBezierByPoints(List<BezierPoint> _bezierPoints) {
		Loop = false;
		bezierPoints = _bezierPoints;
		RecalculateBezier(false);
	}

	/// <summary>
	/// dst is in the units of totalDistance, e.g. totalDistance 200 and dst 50 give Evaluate(0.25);
	/// with no length even after recalculating it returns zero.
	/// </summary>
	public Vector3 EvaluateFromDistance(float dst) {
		if(totalDistance <= 0) {
			RecalculateBezier(false);
		}
		if(totalDistance > 0) {
			return Evaluate(dst/totalDistance);
		} else {
			return Vector3.zero;
		}
	}

	public Vector3 Evaluate(float t) {
		if(bezierPoints != null && bezierPoints.Count > 1) {
			// endBezier fires on each call with t at or past 1, before t is wrapped to its
			// fractional part, so 1.3 becomes about 0.3 and exactly 1 becomes 0.
			if(t >= 1 && endBezier != null) {
				endBezier();
			}

			if(t>=1) {
				t-=(int)t;
			}

			float distance = t*totalDistance;
			int part = 0;
			int part2 = 0;
			// Finds the first point whose running distance exceeds the target. Past the end the
			// index wraps to 0, which maps to the segment from the last point back to the first;
			// point 0's running distance is written only by the closing segment of a looped path.
			for(int i = 1; i <= bezierPoints.Count; i++) {
				if(i==bezierPoints.Count) {
					i=0;
				}
				if(bezierPoints[i].DistanceToLastPoint > distance) {
					if(i != 0) {
						part = i-1;
					} else {
						part = bezierPoints.Count-1;
					}
					part2 = i;
					break;
				}
			}

			// The first segment starts at distance zero; later ones start at their first point's
			// running distance.
			float sDist = 0;
			if(part != 0) {
				sDist = bezierPoints[part].DistanceToLastPoint;
			}

			// Fraction through the segment, e.g. distance 30 between running distances 20 and 60
			// gives 0.25.
			float coef = (distance-sDist)/(bezierPoints[part2].DistanceToLastPoint-sDist);
			lastCoef = coef;
			return EvaluatePart(coef , bezierPoints[part], bezierPoints[part2], part);
		}
		return Vector3.zero;
	}

	public Vector3 EvaluatePart(float t, BezierPoint bp1, BezierPoint bp2, int part) {
		P0 = bp1.P0;
		// Odd segments use the P1 handles of both ends, even segments the P2 handles.
		if(part % 2 == 1) {
			P1 = bp1.P1;
			P2 = bp2.P1;
		} else {
			P1 = bp1.P2;
			P2 = bp2.P2;
		}
		P3 = bp2.P0;

		// Cubic Bernstein weights; at t = 0.5 they are 0.125, 0.375, 0.375 and 0.125.
		float u = 1 - t;
		float uu = u*u;
		float uuu = uu*u;
		float tt = t*t;
		float ttt = t*t*t;

		Vector3 res = uuu * P0;
		res += 3*t*uu*P1;
		res += 3*tt*u*P2;
		res += ttt*P3;

		return res;
	}

	//Рисует в редакторе
	public void OnDrawGizmosSelected() {
		RecalculateBezier(true);
	}

	//Просчитывает общее расстояние и рисует в редакторе
	void RecalculateBezier(bool fromOnDrawGizmosSelected) {
		if(bezierPoints != null) {
			totalDistance = 0;
			// The first call records the current transform; a zero scale counts as not yet recorded.
			if(!transformRecorded) {
				myLastPosition = transform.position;
				myLastRotation = transform.rotation;
				transformRecorded = true;
			}
			if(myLastScale == Vector3.zero) {
				myLastScale = transform.localScale;
			}
			bool transformChanged = false;
			Vector3 positionDelta = new Vector3 (0f, 0f, 0f);
			Vector3 scaleRatio = new Vector3 (1f, 1f, 1f);
			if(myLastPosition != transform.position) {
				positionDelta = transform.position - myLastPosition;
				transformChanged = true;
			}

			// Each coordinate is multiplied by the new-to-old scale ratio, plus an offset that
			// keeps the first centre in place: scale 1 to 2 with that centre at (1,0,0) gives
			// offset (-1,0,0), mapping it back to (1,0,0).
			if(myLastScale != transform.localScale) {
				scaleRatio = new Vector3 (transform.localScale.x/myLastScale.x, transform.localScale.y/myLastScale.y, transform.localScale.z/myLastScale.z);
				positionDelta+= bezierPoints[0].P0 - new Vector3 (bezierPoints[0].P0.x*scaleRatio.x, bezierPoints[0].P0.y*scaleRatio.y, bezierPoints[0].P0.z*scaleRatio.z);
				transformChanged = true;
			}

			if(transformChanged) {								
				for(int index = 0; index < bezierPoints.Count; index++) {
					bezierPoints[index].P0 = positionDelta + new Vector3 (bezierPoints[index].P0.x*scaleRatio.x, bezierPoints[index].P0.y*scaleRatio.y, bezierPoints[index].P0.z*scaleRatio.z);
					bezierPoints[index].P1 = positionDelta + new Vector3 (bezierPoints[index].P1.x*scaleRatio.x, bezierPoints[index].P1.y*scaleRatio.y, bezierPoints[index].P1.z*scaleRatio.z);
					bezierPoints[index].P2 = positionDelta + new Vector3 (bezierPoints[index].P2.x*scaleRatio.x, bezierPoints[index].P2.y*scaleRatio.y, bezierPoints[index].P2.z*scaleRatio.z);
				}		
			}

			// Turns every point about the object's current position by the rotation made since the
			// last call.
			if(myLastRotation != transform.rotation) {
				for(int i = 0; i < bezierPoints.Count; i++) {
					bezierPoints[i].P0 = ((transform.rotation * Quaternion.Inverse(myLastRotation)) * (bezierPoints[i].P0 - transform.position)) + transform.position;
					bezierPoints[i].P1 = ((transform.rotation * Quaternion.Inverse(myLastRotation)) * (bezierPoints[i].P1 - transform.position)) + transform.position;
					bezierPoints[i].P2 = ((transform.rotation * Quaternion.Inverse(myLastRotation)) * (bezierPoints[i].P2 - transform.position)) + transform.position;
				}
			}
			// Recording the transform now means each change moves the points only once.
			myLastScale = transform.localScale;
			myLastPosition = transform.position;
			myLastRotation = transform.rotation;

			// Running distances restart from zero on every call.
			if(bezierPoints.Count >= 2) {
				for(int i = 0; i < bezierPoints.Count-1; i++) {
					BezierpartCalculate(bezierPoints[i], bezierPoints[i+1], i, fromOnDrawGizmosSelected);
				}
				if(Loop) {
					int lastPoint = bezierPoints.Count-1;
					BezierpartCalculate(bezierPoints[lastPoint], bezierPoints[0], lastPoint, fromOnDrawGizmosSelected);
				}
			}
		}
	}

	/// <summary>
	/// parity is the segment index, used to choose handles. The length added is the sum of squared
	/// chord lengths, and the new running total is stored in the second point.
	/// </summary>
	private void BezierpartCalculate(BezierPoint p1, BezierPoint p2, int parity, bool gizmo) {
		float dist = 0;

		if(gizmo) {
			Gizmos.color = gizmoColor;
		}

		for(int j = 1; j < accuracy; j++) {
			float bezierPartOld = (j-1)/(accuracy-1);
			float bezierPart = j/(accuracy-1);
			Vector3 startPos = EvaluatePart(bezierPartOld, p1, p2, parity);
			Vector3 endPos = EvaluatePart(bezierPart, p1, p2, parity);
			if(gizmo) {
				Gizmos.DrawLine(startPos, endPos);
			}
			dist += Vector3.SqrMagnitude(endPos-startPos);
		}

		totalDistance += dist;
		p2.DistanceToLastPoint = totalDistance;
	}

	//Добавляет точку в Безье и выбирает ей необходимые координаты
	public void AddPoint() {
		BezierPoint newPoint = new BezierPoint();

		if(bezierPoints == null) {
			bezierPoints = new List<BezierPoint>();
		}

		//Координаты точки смещены от предыдущей
		if(bezierPoints.Count > 0) {
			newPoint.P0 = bezierPoints[bezierPoints.Count-1].P0+(Vector3.up*10);
			newPoint.P1 = bezierPoints[bezierPoints.Count-1].P1+(Vector3.up*10);
			newPoint.P2 = bezierPoints[bezierPoints.Count-1].P2+(Vector3.up*10);
		} else {
			newPoint.P0 = transform.position;
			newPoint.P1 = transform.position+(Vector3.right*5);
			newPoint.P2 = transform.position-(Vector3.right*5);
		}

		bezierPoints.Add(newPoint);
	}

	//Удаляет последнюю точку
	public void RemovePoint() {
		if(bezierPoints != null && bezierPoints.Count > 0) {
			bezierPoints.RemoveAt(bezierPoints.Count-1);
		}
	}

	//Returns object to normal rotation and scale
	public void MakeNormalObject() {
		// Resetting the recorded rotation and scale along with the transform keeps the next
		// recalculation from rotating or scaling the points.
		myLastRotation = Quaternion.identity;
		myLastScale = Vector3.one;
		gameObject.transform.rotation = myLastRotation;
		gameObject.transform.localScale = myLastScale;
	}

	//Save Bezier to File
	public void SaveBezer() {
		if(bezierPoints != null) {
			StreamWriter writer=new StreamWriter(Application.dataPath +"/" + bezierName + ".bez");
			Debug.Log ("Save at " + Application.dataPath + bezierName + ".bz");
			writer.Write(XmlUtil.XmlUtility.Obj2XmlStr(bezierPoints));
			writer.Close();
		}
	}

	//Load Bezieer from file
	public void LoadBezer() {
		// Any read or parse failure only logs a message and keeps the current points; on success
		// later saves use the loaded name.
		try{
			StreamReader reader=new StreamReader(Application.dataPath + "/" + loadBezierName + ".bez");
			string xml=reader.ReadToEnd();
			reader.Close();
			bezierPoints = XmlUtil.XmlUtility.XmlStr2Obj<List<BezierPoint>>(xml);
			bezierName = loadBezierName;
		}catch(System.Exception){Debug.Log("No File");}

	}

	void OnDestroy() {
	}

	//Класс точки, здесь 3: центральная и две точки гибкости, первая из которых (P1) направлена в предыдущий отрезок Безье, а вторая (P2) указывает на следующий
	[System.Serializable]
	public class BezierPoint {
		/// <summary>
		/// DistanceToLastPoint holds the running path length from the start up to this point.
		/// </summary>
		public Vector3 P0 = Vector3.zero;
		public Vector3 P1 = new Vector3 (0f, 0f, 1f);
		public Vector3 P2 = new Vector3 (0f, 0f, -1f);
		public float DistanceToLastPoint;
	}
}
