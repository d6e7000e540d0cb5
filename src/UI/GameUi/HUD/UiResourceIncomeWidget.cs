/*
 * Popup that announces a resource gain. SetItem fills it from an item holder and SetData from raw
 * strings. Both then enable the widget and run a short pop-and-hide animation. A new call stops
 * the previous animation first, so its pending Disable cannot hide the new content early.
 */
using System.Collections;
using Controllers.World.Base;
using UI.UiHelpScripts;
using UnityEngine;
using UI.UiBaseControllers;

namespace UI.GameUi.HUD
{
    public class UiResourceIncomeWidget : UiBaseWidget
    {
        [SerializeField]
        private UISprite _resourceIcon;
        [SerializeField]
        private UILabel _resourceNameLabel;
        [SerializeField]
        private UILabel _resChangedAmount;


        /// <summary>
        /// Handle to the running animation, kept so the next call or OnDestroy can stop it.
        /// </summary>
        private Coroutine _fadeCoroutine;

        public void SetItem(ItemHolder addedItem)
        {
            if (_fadeCoroutine != null)
            {
                StopCoroutine(_fadeCoroutine);
            }

            // The icon is re-enabled here because SetData may have disabled it.
            _resourceIcon.enabled = true;
            GameHelper.SetSprite(_resourceIcon, addedItem.Item.BaseProperties.Icon);
            _resourceNameLabel.text = Localization.Get(addedItem.Item.BaseProperties.LocalizedName);
            // Amount shown with a plus sign: 5 becomes "+5".
            _resChangedAmount.text = "+" + addedItem.Amount;

            Enable();
            _fadeCoroutine = StartCoroutine(FadeCoroutine());
        }

        public void SetData(string spriteName, string amountLabelText, string nameLabelText)
        {
            if (_fadeCoroutine != null)
            {
                StopCoroutine(_fadeCoroutine);
            }

            // A null or empty sprite name hides the icon instead of setting a sprite.
            if (string.IsNullOrEmpty(spriteName))
            {
                _resourceIcon.enabled = false;
            }
            else
            {
                _resourceIcon.enabled = true;
                GameHelper.SetSprite(_resourceIcon, spriteName);
            }

            _resourceNameLabel.text = nameLabelText;
            _resChangedAmount.text = amountLabelText;

            Enable();
            _fadeCoroutine = StartCoroutine(FadeCoroutine());
        }

        private IEnumerator FadeCoroutine()
        {
            // Scales up to 1.25 over 0.2 s, back to 1 over 0.2 s, then waits; the widget is
            // disabled 2 s after the start (0.2 + 1.8).
            TweenScale.Begin(Root.gameObject, 0.2f, new Vector3(1.25f, 1.25f, 1.25f));
            yield return new WaitForSeconds(0.2f);
            TweenScale.Begin(Root.gameObject, 0.2f, Vector3.one);
            yield return new WaitForSeconds(1.8f);
            Disable(false);
        }

        private void OnDestroy()
        {
            if (_fadeCoroutine != null)
            {
                StopCoroutine(_fadeCoroutine);
            }
        }
    }
}
