/*
 * Base component for an app-rating prompt that registers itself with the placement service once
 * GlobalState is ready, unless the user has already rated. IsAvailable combines the rated flag, a
 * cooldown and the configured placements. Show calls the iOS or Android hook that subclasses
 * implement. OnDestroy removes it from the placement service.
 */
using System;
using System.Linq;
using UnityCore.Model;
using UnityCore.Service;
using UnityCore.Service.Placement;
using UnityCore.State;
using UnityCore.Utilities;
using UnityEngine;

namespace UnityCore.Component
{    
    public abstract class RequestRating : UnityCoreBehaviour, IPlacement
    {
        protected abstract void RateAndroid();

        protected abstract void RateApple();


        protected RequestRating()
        {
        }

        public virtual bool IsAvailable(int id)
        {
            UnityCoreConfig.AppRatingConfig appRatingConfig = UnityCoreConfig.Get().appRating;
            BaseSessions sessions = GlobalState.Get<IUserStateService>().sessions;
            // lastRateRequestDate is compared as Unix seconds. For example, 345600 s elapsed is 4
            // days, which passes a cooldown of 3 but not of 4, because the test is strictly
            // greater.
            TimeSpan timeSinceLastRequest = TimeSpan.FromSeconds(Utilities.DateTime.GetUnixTime() - sessions.lastRateRequestDate);
            return !sessions.HasRated 
                && timeSinceLastRequest.TotalDays > appRatingConfig.requestCooldownDays 
                && appRatingConfig.placements.Any((placement) => placement.IsValid(id));
        }

        public void Show(int id)
        {
            // Any platform other than iPhone or Android shows nothing.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                RateApple();
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                RateAndroid();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            GlobalState.Get<IPlacementService>().Remove(this);
        }

        protected virtual void Initialize()
        {
            GlobalState.Get<IPlacementService>().Add(this);
        }

        private void Start()
        {
            WhenGlobalStateIsReady(()=>
            {
                if(GlobalState.Get<IUserStateService>().sessions.HasRated)
                {
                    // Removes only this component, not its GameObject, and Initialize never runs,
                    // but OnDestroy still calls Remove on the placement service.
                    Destroy(this);
                }
                else
                {
                    Initialize();
                }
            });
            
        }
    }
}
