/*
 * Shows a number that floats upward, fades out and then removes itself. Initialize_CoinCost builds
 * the label, places the object and starts two tweens, and the end of the rise calls OnComplete,
 * which deactivates and destroys the game object.
 */
using Assets.Scripts.Util;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Component.Element {
    public class UpEle : MonoBehaviour {
        public GameObject container;
        public UILabel numberLabel;
        protected void Start() {}

        public void Initialize_CoinCost(string numString, Vector3 localPosition) {
            numberLabel = gameObject.AddTTLabel("numberLabel", Res.Arial, 30);
            numberLabel.depth = 120;
            numberLabel.text = numString;
            numberLabel.color = new Color(1, 0.627451f, 0.141176f);
            numberLabel.fontStyle = FontStyle.Bold;
            numberLabel.effectStyle = UILabel.Effect.Shadow;
            transform.localPosition = localPosition;
            // The fade waits 1 s and then runs for 1 s, so alpha reaches 0 at the 2 s mark, when
            // the 2 s rise also ends.
            DOTween.To(() => numberLabel.alpha, x => numberLabel.alpha = x, 0f, 1f).SetDelay(1f);
            // The target comes from the position set just above, so a y of 100 rises to 136.
            transform.DOLocalMoveY(transform.localPosition.y + 36, 2f).OnComplete(OnComplete);
        }

        public void OnComplete() {
            gameObject.SetActive(false);
            Destroy(gameObject);
        }

        // Update is called once per frame
        protected void Update() {}
    }
}
