using System;
using Services.VideoAds;
using UnityEngine;

namespace zaltanix.video
{
    /// <summary>
    /// Shows rewarded videos. onFinished receives true when the video was watched to the end and
    /// the reward is earned.
    /// </summary>
    public class VideoAdSystem
    {
        public void ShowVideo(string placement, Action<bool> onFinished)
        {
            Debug.Log($"#Video# Showing a rewarded video for {placement}.");
            RewardedVideo.Show(placement, onFinished);
        }
    }
}
