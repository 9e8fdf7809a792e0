/*
 * Turns the candidate-point reply into a CandidatePointDataSet limited to a PlayableRegion. Each
 * Candidates entry holds one big block's points as a Base64 string of packed locations, plus its
 * fixed action points. ToDataSet decodes every entry and keeps only the locations and fixed points
 * that the region contains.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Web {
    /// <summary>
    /// クエスト候補地点取得結果を受け取り加工を行う。
    /// </summary>
    [System.Serializable]
    public class ResponseQuestCandidatePoints {
        /// <summary> API response object. </summary>
        [System.Serializable]
        public class Candidates {
            [SerializeField]
            public int big_block_id;
            [SerializeField]
            public string temporary_points;
            [SerializeField]
            public List<FixedActionPointData> fixed_action_points;

            public Location[] GetCandidateLocations() {
                // FromBase64String throws FormatException for text that is not Base64 and
                // ArgumentNullException for null. LocationsFromBytes then converts the bytes into
                // locations.
                var bytes = System.Convert.FromBase64String(temporary_points);
                var candidateLocations = bytes.LocationsFromBytes();
                return candidateLocations;
            }

            /// <summary> 候補地点一覧を拡張する。クエスト内アクションポイントも混在させる。 </summary>
            public void Add(List<Location> candidateLocations, List<FixedActionPointData> fixedActionPoints) {
                // Appends to the caller's list instead of returning one. From the
                // fixedActionPoints argument, not this entry's own list, it adds only the points
                // whose action_point_id is 0.
                candidateLocations.AddRange(GetCandidateLocations());
                candidateLocations.AddRange(
                    fixedActionPoints.WhereOrEmpty(f => f.action_point_id == 0).Select(f => f.Location)
                );
            }

        }

        [SerializeField]
        public Candidates[] results;

        /// <summary> 生成された候補地点一覧を返す。 </summary>
        public CandidatePointDataSet ToDataSet(PlayableRegion region) {

            // ランダム配置で取得した地点
            var candidateLocations =
                this.results.SelectMany(
                    f => f.GetCandidateLocations().WhereOrEmpty(
                        x => region.Contain(x)
                    )
                ).ToList();

            // クエスト固定配置で取得した地点
            var fixedActionPoints =
                this.results.SelectMany(
                    f => f.fixed_action_points.WhereOrEmpty(
                        x => region.Contain(x.latitude, x.longitude)
                    )
                ).ToList();
            return new CandidatePointDataSet(candidateLocations, fixedActionPoints);
        }
    }
}
