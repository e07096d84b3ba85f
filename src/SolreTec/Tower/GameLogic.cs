/*
 * Builds and tracks the tower and supplies landing positions for dropped blocks. The Bind-tagged
 * handlers react to restart, bet, drop and take events. Restart rebuilds the base and any floors
 * already reached, bet scrolls the view to the tower top, drop hides the tip and the last flag,
 * and take slides a normal roof onto the top. The model key LastPlacedBlock records the tower's
 * top; the position helpers read it, refresh TotalHeight and return a world point on, or just
 * beyond, its TopPoint rect.
 */
using ZalmeNo.Model;
using System;
using UnityEngine;
using ZalmeNo.Path;

namespace SolreTec.Tower
{
    public class GameLogic : ZalmeNo.Base.MonoBehaviourExtBind
    {
        public Transform HousePartsParent;
        public Transform GroundPoint;
        public float TotalHeight = 0f;
        [Space(5)]
        public RectTransform PointPref;
        public HouseBlock HouseBasePref;
        public HouseBlock[] HouseBlocksPref;
        public HouseBlock NormalRoofPref, GoldRoofPref;
        [Space(5)]
        public GameObject DropTip;
        [Space(5)]
        public Transform TakeRoofSpawnPos;

        HouseBlock baseBlock;
        /// <summary>
        /// Inset for landing points and overhang for losing points, both in world units.
        /// </summary>
        float winXOffset = 0.25f, loseXOffset = 0.1f;
        
        [Bind("RestartGame")]
        public void OnGameRestart()
        {
            Model.EventManager.Invoke("ScrollReset");
            // The drop tip shows only before any floor has been placed.
            DropTip.SetActive(Model.GetInt("CurrentFloor") < 0);

            // Destroy takes effect at the end of the frame, so the loop still visits every child.
            foreach (Transform t in HousePartsParent) Destroy(t.gameObject);
            Model.Set("TowerAnchor", Instantiate(PointPref, GroundPoint.position, Quaternion.identity, HousePartsParent));

            var lastBlock = Instantiate(HouseBasePref, GroundPoint.position, Quaternion.identity, HousePartsParent);
            baseBlock = lastBlock;
            // TotalHeight tracks the world y of the last placed block's top.
            TotalHeight = lastBlock.TopPoint.position.y;
            if (Model.GetInt("CurrentFloor") > -1)
            {
                // Rebuilds CurrentFloor + 1 blocks above the base: CurrentFloor 2 runs i = -1, 0,
                // 1, and each block sits at a random landing spot on the previous one.
                for (int i = -1; i < Model.GetInt("CurrentFloor"); i++)
                {
                    var pos = GetRandomWinPos(lastBlock);
                    lastBlock = Instantiate(HouseBlocksPref[UnityEngine.Random.Range(0, HouseBlocksPref.Length)], pos, Quaternion.identity, HousePartsParent);
                    TotalHeight = lastBlock.TopPoint.position.y;
                }

                // The top block shows the KfValues entry for the current floor.
                lastBlock.SetFlagText(Model.Get<ulong[]>("KfValues")[Model.GetInt("CurrentFloor")], true);
            }

            Model.Set("LastPlacedBlock", lastBlock);
        }

        [Bind("AwaitingBet")]
        public void OnBetAwait()
        {
            var lastBlock = Model.Get<HouseBlock>("LastPlacedBlock");
            TotalHeight = lastBlock.TopPoint.position.y;
            if (Model.GetInt("CurrentFloor") > -1)
            {
                // Scroll offset is the base position minus the top position, raised by 3: base y 0
                // and top y 5 give an offset y of -2.
                var diff = baseBlock.transform.position - lastBlock.TopPoint.position + new Vector3(0, 3f, 0);
                Model.EventManager.Invoke("ScrollScreenEvent", diff);
            }
        }

        [Bind("TowerDrop")]
        public void OnTowerDrop()
        {
            DropTip.SetActive(false);
            var lastBlock = Model.Get<HouseBlock>("LastPlacedBlock");
            if (lastBlock.Anima != null)
                lastBlock.Anima.SetBool("ShowFlag", false);
        }

        [Bind("TakeMoney")]
        public void OnTake()
        {
            //spawn new roof above the last
            var lastBlock = Model.Get<HouseBlock>("LastPlacedBlock");
            var roof = Instantiate(NormalRoofPref, TakeRoofSpawnPos.position, Quaternion.identity, HousePartsParent);
            roof.transform.rotation = Quaternion.identity;
            roof.transform.localScale = Vector3.one;
            var anchor = Model.Get<RectTransform>("TowerAnchor");
            // The anchor is moved to the current top so the roof's glide ends there.
            anchor.position = lastBlock.TopPoint.position;

            Path?.StopPath();
            Vector3 startPos = roof.transform.position;
            // LastPlacedBlock switches to the roof only when the 0.33 second glide ends.
            Path = CPath.Create().EasingLinear(0.33f, 0, 1, (t) => roof.transform.position = Vector3.Lerp(startPos, anchor.position, t))
                                 .Action(() => Model.Set("LastPlacedBlock", roof));
        }

        public Vector3 GetRandomWinPos() => GetRandomWinPos(Model.Get<HouseBlock>("LastPlacedBlock"));
        public Vector3 GetRandomWinPos(HouseBlock last)
        {
            TotalHeight = last.TopPoint.position.y;

            var corners = new Vector3[4];
            last.TopPoint.GetWorldCorners(corners);
            // Random x along the top edge, inset by winXOffset on both sides: edges at -2 and 2
            // give -1.75..1.75.
            return new Vector3(UnityEngine.Random.Range(corners[1].x + winXOffset, corners[2].x - winXOffset), TotalHeight, last.rectTransform.position.z);
        }
        public Vector3 GetEdgeWinPos(bool right)
        {
            var lastBlock = Model.Get<HouseBlock>("LastPlacedBlock");
            TotalHeight = lastBlock.TopPoint.position.y;

            var corners = new Vector3[4];
            lastBlock.TopPoint.GetWorldCorners(corners);
            float x;

            // Half of the inset top edge on the chosen side, split at TopPoint's pivot x.
            if (right) x = UnityEngine.Random.Range(lastBlock.TopPoint.position.x, corners[2].x - winXOffset);
            else x = UnityEngine.Random.Range(corners[1].x + winXOffset, lastBlock.TopPoint.position.x);
            return new Vector3(x, TotalHeight, lastBlock.rectTransform.position.z);
        }
        public Vector3 GetDirectWinPos(float x)
        {
            var lastBlock = Model.Get<HouseBlock>("LastPlacedBlock");
            TotalHeight = lastBlock.TopPoint.position.y;

            var corners = new Vector3[4];
            lastBlock.TopPoint.GetWorldCorners(corners);
            // Clamps into the inset edge: edges -2 and 2 with x 3 give 1.75.
            x = Mathf.Max(x, corners[1].x + winXOffset);
            x = Mathf.Min(x, corners[2].x - winXOffset);
            return new Vector3(x, TotalHeight, lastBlock.rectTransform.position.z);
        }

        public Vector3 GetEdgeLosePos(bool right)
        {
            var lastBlock = Model.Get<HouseBlock>("LastPlacedBlock");
            TotalHeight = lastBlock.TopPoint.position.y;

            var corners = new Vector3[4];
            lastBlock.TopPoint.GetWorldCorners(corners);
            float x;

            // Up to loseXOffset past the edge, so the block misses the top: a right edge at 2
            // gives 2..2.1.
            if (right) x = UnityEngine.Random.Range(corners[2].x, corners[2].x + loseXOffset);
            else x = UnityEngine.Random.Range(corners[1].x - loseXOffset, corners[1].x);
            return new Vector3(x, TotalHeight, lastBlock.rectTransform.position.z);
        }
    }
}
