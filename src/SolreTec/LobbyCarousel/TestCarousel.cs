/*
 * Debug keyboard hook: each frame, after the base update, pressing S raises the CarouselNext event
 * and pressing A raises CarouselClick through the model's event manager.
 */
using System;
using ZalmeNo.Base;
using UnityEngine;
using Random = UnityEngine.Random;

namespace SolreTec.LobbyCarousel
{
    public class TestCarousel : MonoBehaviourLight
    {
        protected override void Update()
        {
            base.Update();
            if (Input.GetKeyDown(KeyCode.S))
            {
                Model.EventManager.Invoke("CarouselNext");
            }
            if (Input.GetKeyDown(KeyCode.A))
            {
                Model.EventManager.Invoke("CarouselClick");
            }
        }
    }
}
