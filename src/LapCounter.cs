/*
 * Tracks how far each registered transform has travelled along a Circuit and ranks them as a race
 * order. Every frame LapCounter.Update advances each TargetData across the circuit's point planes,
 * re-sorts the list by distance and raises position, lap, wrong-way and out-of-circuit events.
 * Progress is an unbounded point index plus a fraction, so laps accumulate as the index passes
 * multiples of the point count. ResetTarget places a target back at a point it has already
 * reached.
 */
using UnityEngine;

using System.Collections.Generic;

using System.Linq;



public class LapCounter : MonoBehaviour {

	public delegate void OnLapCompleted(TargetData _target, int _nLaps);

	public delegate void OnPositionChanged(TargetData _target, int position);

	public delegate void OnTargetOutOfCircuit(TargetData _target, float _offset);

	public delegate void OnWrongWayChanged(TargetData _target, bool _value);



	//----------------------------------------------------------------------

	public Circuit circuit;



	/// <summary>
	/// Kept sorted by distance, leader first, after each Update, so a list index is the current
	/// race position.
	/// </summary>
	public List<TargetData> data = new List<TargetData>();

	public Transform debugTarget;



	public event OnLapCompleted onLapCompleted;

	public event OnPositionChanged onPositionChanged;

	public event OnTargetOutOfCircuit onTargetOutOfCircuit;

	public event OnWrongWayChanged onWrongWayChanged;



	//----------------------------------------------------------------------



	public void AddTarget(Transform _target) {

		data.Add(new TargetData(this, _target));

	}



	//----------------------------------------------------------------------
	private void Update() {
		// TargetData.Update and the sort both read the circuit, so nothing is tracked until one is
		// assigned.
		if (circuit == null) return;
		foreach (TargetData l in data) {
			l.Update();
		}
		// Sorting is descending by GetDistance. For example, distances 12.4 and 12.9 put the 12.9
		// target at index 0.
		data.Sort((TargetData l1, TargetData l2) => l2.GetDistance().CompareTo(l1.GetDistance()));
		for (int i = 0; i < data.Count; ++i) {
			// Positions start at 0, so on the first frame every target except the one sorted first
			// raises onPositionChanged.
			if (i != data[i].position) {
				if (onPositionChanged != null) onPositionChanged(data[i], i);
				data[i].position = i;
			}
		}
		// This fires on every frame that a target stays more than 5 units off the line, not just
		// when it first leaves.
		if (onTargetOutOfCircuit != null) 
		for (int i = 0; i < data.Count; ++i) {
			if (data[i].circuitOffset > 5f) {
				onTargetOutOfCircuit(data[i], data[i].circuitOffset);
			}
		}
	}



	//----------------------------------------------------------------------

	[System.Serializable]

	public class TargetData {

		LapCounter lapCounter;

		public Transform target;

		public int currentIdx;



		public float percent;



		public float maxDistance;

		public int maxIdx;

		/// <summary>
		/// Race rank written by LapCounter.Update, where 0 is the leader.
		/// </summary>
		public int position;

		public float circuitOffset;



		/// <summary>
		/// Hysteresis marker for the wrong-way flag. It trails two points behind while moving
		/// forward and two points ahead after reversing.
		/// </summary>
		public int wrongWayIdx;



		public TargetData(LapCounter _lapCounter, Transform _transform) {

			lapCounter = _lapCounter;
			target = _transform;
			Reset();

		}

		public LapCounter LapCounter { get { return lapCounter; } }

		//----------------------------------------------------------------------
		public void Reset() {
			currentIdx = 0;
			// Steps back from point 0 until the target is on the forward side of that point's
			// plane, so currentIdx can become negative.
			while (Vector3.Dot(target.position - lapCounter.circuit.GetPoint(currentIdx), lapCounter.circuit.GetNormal(currentIdx)) < 0) {
				currentIdx--;
			}
			wrongWayIdx = currentIdx - 2;
			percent = 0;
			maxDistance = 0;
			maxIdx = 0;
		}
		//----------------------------------------------------------------------
		public void Reset(int _pointIdx) {
			currentIdx = _pointIdx;
			wrongWayIdx = currentIdx - 2;
			// Always clears the wrong-way flag, and maxIdx is left as it was.
			if (lapCounter.onWrongWayChanged != null) {
				lapCounter.onWrongWayChanged(this, false);
			}
			percent = 0;
		}

		//---------------------------------------------------------------------
		public float GetDistance() { return currentIdx + percent; }


		//----------------------------------------------------------------------
		public float GetRealDistance() {
			return lapCounter.circuit.GetDistance(currentIdx) + lapCounter.circuit.GetLength(currentIdx) * percent;



		}



		//---------------------------------------------------------------------
		public int GetPosition() { return position; }



		//----------------------------------------------------------------------
		public float GetCircuitPercent() {

			// The result is not wrapped, so it exceeds 1 after the first lap. With 100 points,
			// index 150 and percent 0.5 give 1.505.
			return (currentIdx + percent) / lapCounter.circuit.GetNPoints();

		}



		//----------------------------------------------------------------------

		public void Update() {

			Circuit circuit = lapCounter.circuit;

			while (Vector3.Dot(target.position - lapCounter.circuit.GetPoint(currentIdx + 1), lapCounter.circuit.GetNormal(currentIdx + 1)) > 0) {

				currentIdx++;

				maxIdx = Mathf.Max(currentIdx, maxIdx);

				// Lap count is the index divided by the point count. With 100 points, reaching
				// index 200 reports 2 laps.
				if(currentIdx % lapCounter.circuit.GetNPoints() == 0 && lapCounter.onLapCompleted != null) {

					lapCounter.onLapCompleted(this, currentIdx / lapCounter.circuit.GetNPoints());

				}



				// Trace: at currentIdx 10 with wrongWayIdx 8, going back to 7 raises true and
				// moves wrongWayIdx to 9. Going back to 6 only moves it to 8. Moving forward to 8
				// then raises false and resets wrongWayIdx to 6.
				if(currentIdx >= wrongWayIdx) {

					if(wrongWayIdx == currentIdx && lapCounter.onWrongWayChanged != null) {

						lapCounter.onWrongWayChanged(this, false);

					}

					wrongWayIdx = currentIdx - 2;

				}

			}



			while (Vector3.Dot(target.position - lapCounter.circuit.GetPoint(currentIdx), lapCounter.circuit.GetNormal(currentIdx)) < 0) {

				currentIdx--;



				if(currentIdx < wrongWayIdx) {

					if(wrongWayIdx == currentIdx + 1 && lapCounter.onWrongWayChanged != null) {

						lapCounter.onWrongWayChanged(this, true);

					}

					wrongWayIdx = currentIdx + 2;

				}

			}

			maxDistance = Mathf.Max(GetDistance(), maxDistance);



			// Projects the target onto the line through point currentIdx along its direction.
			// circuitOffset is the distance from that line, using the result of NullY.
			float distanceAlongDirection = Vector3.Dot(target.position - lapCounter.circuit.GetPoint(currentIdx), lapCounter.circuit.GetDir(currentIdx));



			circuitOffset = TRN2Utils.NullY(target.position - (circuit.GetPoint(currentIdx) + circuit.GetDir(currentIdx) * distanceAlongDirection)).magnitude;

			// Picks which side of the line the target is on, so both segment ends are shifted
			// toward the target by the same offset.
			float cotgSign = Vector3.Dot(target.position - lapCounter.circuit.GetPoint(currentIdx), TRN2Utils.Perp(lapCounter.circuit.GetDir(currentIdx))) > 0 ? -1 : 1;

			Vector3 iOffset = lapCounter.circuit.GetPoint(currentIdx) - lapCounter.circuit.GetCotg(currentIdx) * circuitOffset * cotgSign;

			Vector3 iOffset1 = lapCounter.circuit.GetPoint(currentIdx + 1) - lapCounter.circuit.GetCotg(currentIdx + 1) * circuitOffset * cotgSign;

			// Percent is the target's distance from the shifted start point divided by the shifted
			// segment length. This keeps it in proportion when the target is off the centre line.
			percent = TRN2Utils.NullY(target.position - iOffset).magnitude / TRN2Utils.NullY(iOffset1 - iOffset).magnitude;

		}



	}



	//----------------------------------------------------------------------



	public void OnDrawGizmos() {
		if (circuit == null) return;

		foreach (var l in data) {

			// Only the transform chosen as debugTarget is drawn: yellow for the current point,
			// green for the next point, red for the wrong-way marker.
			if (l.target.transform != debugTarget) continue;

			Gizmos.color = Color.white;

			Gizmos.DrawLine(l.target.position, circuit.GetPoint(l.currentIdx + 1));



			for (int j = l.currentIdx; j < l.currentIdx + 2; ++j) {

				Gizmos.color = j == l.currentIdx ? Color.yellow : Color.green;

				Vector3 p = new Vector3(-circuit.GetNormal(j).z, circuit.GetNormal(j).y, circuit.GetNormal(j).x) * 30;

				Gizmos.DrawLine(circuit.GetPoint(j) - p, circuit.GetPoint(j) + p);

			}

			Gizmos.color = Color.red;
			Vector3 pp = new Vector3(-circuit.GetNormal(l.wrongWayIdx).z, circuit.GetNormal(l.wrongWayIdx).y, circuit.GetNormal(l.wrongWayIdx).x) * 30;
			Gizmos.DrawLine(circuit.GetPoint(l.wrongWayIdx) - pp, circuit.GetPoint(l.wrongWayIdx) + pp);
		}
		circuit.OnDrawGizmos();
	}

	//----------------------------------------------------------------------

	public void ResetTarget(Transform _target) {

		int i = 0;

		for (; i < data.Count; ++i) {

			if (data[i].target == _target) break;

		}



		if (i < data.Count) {

			// Rounds the furthest point reached down to a multiple of divs. For example, maxIdx 37
			// with divs 10 gives 30.
			int pointIdx = data[i].maxIdx / circuit.divs * circuit.divs;

			Vector3 position = circuit.GetPoint(pointIdx);

			Ray _r = new Ray(position, -Vector3.up);
			RaycastHit _hit;
			// Drops the spawn point onto geometry in the Default or Water layers below it. If
			// nothing is hit, the circuit point is used as is.
			if(Physics.Raycast(_r, out _hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Water"))) {
				position = _hit.point;
			}

			_target.position = position;

			// Faces the target toward the next point before its tracking is restarted at pointIdx.
			_target.rotation = Quaternion.LookRotation(circuit.GetPoint(pointIdx + 1) - circuit.GetPoint(pointIdx));

			data[i].Reset(pointIdx);

		}

	}



	//----------------------------------------------------------------------



	public TargetData GetTargetData(Transform _t) {

		foreach (var l in data) {

			if (l.target == _t) { return l; }

		}

		return null;

	}



	//----------------------------------------------------------------------

	public TargetData GetTargetData(int _pos) {

		// Because the list is re-sorted each Update, the argument here is a race position.
		return data[_pos];

	}



}
