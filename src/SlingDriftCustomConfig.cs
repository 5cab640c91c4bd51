/*
 * A serializable asset of game tuning values that can be created from the editor's Create menu.
 * Header attributes group the fields in the inspector. Other classes read these values, for
 * example SlingLine's stretch speed and TrackBuilder's track length.
 */
using UnityEngine;
using HFramework.Config;

namespace H.Games.SlingDrift
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "SlingDriftCustomConfig.asset", menuName = "Dorrania/Config/SlingDriftCustomConfig")]
    public class SlingDriftCustomConfig : AbstractConfig
    {
        [Header("Game stuff")]
        public float newStageSpeedIncrease = 1.0f;
        public int borderSlideScore = 2;


        [Header("Car settings")]
        public float frictionComboTime = 0.5f;
        public Vector2 initialVelocity = new Vector2(0, 1.0f);
        public float startSpeed = 8.0f;
        public float boostMaxVelocity = 30.0f;

        public float drag = 1.0f;

        public float rotationSpeedMultiplier = 1.25f;

        public float pivotDriftAngle = 45.0f;

        public float preDriftBoost = 1.5f;
        public float postDriftWobbleSpeed = 4.0f;
        public float postDriftWobbleIntensity = 60.0f;
        public float pivotHoldScoringInterval = 0.5f;

        public float continueBackDistance = 1.0f;

        /// <summary>
        /// SlingLine copies this into stretchSpeed at Start. At 15, its stretch timer reaches full
        /// length in 1/15 of a second.
        /// </summary>
        public float slingLineAnimationSpeed = 15.0f;

        public int perfectTurnsNeededForCombo = 2;
        public int perfectComboScoreMultiplier = 2;

        [Header("Track generation")]
        public int length = 9;
        public Color[] stagesColors;
        public int trackLengthIncrease;
        public int trackLengthIncreaseFrequency = 2;

        public float tutorialTimeScale = 0.25f;

        [Header("Texts")]
        public bool drivingAdviceEnabled = true;
        public string[] drivingAdviceTexts;
        public string[] startMessages;
		public string[] nearMissTexts;
	}
}
