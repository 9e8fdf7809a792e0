/*
 * Synchronizes a latitude and longitude between the owner of a MonobitView and its remote copies.
 * On the owner, OnNormerelSerializeView writes the device's last location when it has changed
 * since the last send or ForceUpdate was called; on copies, it reads that value into
 * currentUpdateLocation_. Update on copies then moves the displayed location toward it, or toward
 * the play region's center until the first update arrives, and places the transform in map units.
 */
using System;
using UnityEngine;

namespace PelnoTia {
    /// <summary>
    /// Network LocationView is used to serialize and send a location over the network using a MonobitStream.<br/>
    /// StreamData includes: Latitude, Longitude.
    /// </summary>
    [RequireComponent(typeof(MonobitView))]
    [AddComponentMenu("Monobit Networking/Monobit Location View")]
    public class MonobitLocationView : MonoBehaviour{

		[SerializeField]
		public SynchronizedInfo syncLocation_ = new SynchronizedInfo() {
			enableSync_ = true,
			enableInterpolate_ = true,
			lerpRate_ = 5,
		};

        public Location RecievedLocation
        {
            get
            {
                return currentUpdateLocation_;
            }
        }

        public Location LatLon
        {
            get
            {
                return location_;
            }
        }

		public void ForceUpdate() {
			isForceUpdate_ = true;
		}


        MonobitView monobitView_;
		Location location_ = Location.null_;

		bool isForceUpdate_ = false;
		bool updateNetwork_ = false;
		Location currentUpdateLocation_ = Location.null_;

        void Awake()
        {
            this.monobitView_ = this.GetComponent<MonobitView>();
        }

        void Update()
        {
            if (this.monobitView_ == null || this.monobitView_.isMine || !AlneTec.NormerelNetwork.isConnect || !MapField.Available)
            {
                return;
            }

			Location current = syncLocation_.enableSync_ && updateNetwork_ ? currentUpdateLocation_ : SingletonBehaviour<MapField>.Instance.PlayRegion.Center;

			// The first frame, or disabled interpolation, snaps straight to the target; otherwise
			// the lerp factor is lerpRate_ times deltaTime, e.g. 5 × 1/60 ≈ 0.083 at 60 fps.
			if (location_.IsNull() || !syncLocation_.enableInterpolate_) {
				location_ = current;
			}
			else {
				location_ = MathfEx.Lerp(location_, current, syncLocation_.lerpRate_ * Time.deltaTime);
			}
			transform.gameObject.transform.SetLocalPos2D(SingletonBehaviour<MapField>.Instance.Location2Unit(location_));

            MapDebugMulti.UPDATE_LOCATION(this);
        }

		/// <summary>
		/// Writer and reader must agree on enableSync_: the stream holds a bool flag, followed by
		/// the two doubles only when the flag is true, and the reader dequeues in that same order.
		/// </summary>
		public void OnNormerelSerializeView(MonobitStream stream, MonobitMessageInfo info) {
			//書き込み側
			if (stream.isWriting) {
				if (syncLocation_.enableSync_) {
					var last = Location.null_;
					bool canWrite = MapField.Available &&
						MapField.GetLastLocation(out last) == UnityEngine.LocationServiceStatus.Running;

					//値に変更があったかどうか
					if (canWrite) {
						// On the owner this field holds the last sent value, so only a change
						// since that send, or a forced update, is written.
						var dif = currentUpdateLocation_;
						canWrite = isForceUpdate_ ||
							dif.latitude_ != last.latitude_ ||
							dif.longitude_ != last.longitude_;
						// The force flag is consumed only when the location service is running, so
						// it carries over until a location can actually be sent.
						isForceUpdate_ = false;
					}

					stream.Enqueue(canWrite);

					if (canWrite) {

						stream.Enqueue(last.latitude_);
						stream.Enqueue(last.longitude_);

						currentUpdateLocation_ = last;
					}
				}
			}
			//読み込み側
			else {
				if (syncLocation_.enableSync_) {
					bool isUpdated = (bool)stream.Dequeue();

					if (isUpdated) {
						updateNetwork_ = true;

						currentUpdateLocation_.latitude_  =  (double)stream.Dequeue();
						currentUpdateLocation_.longitude_ = (double)stream.Dequeue();
					}
				}
			}
		}

		[Serializable]
		public class SynchronizedInfo {
			public bool enableSync_;
			public bool enableInterpolate_;
			public float lerpRate_;
		}
	}
}
