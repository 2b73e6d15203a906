/*
 * Reads optional intent extras as nullable values, so that null means the key was not sent.
 */
using System;
using Android.Content;
using Plugin.Settings.Abstractions;
using BelneVik.Mobile.Business.Interfaces;
using Cynelin.Shared.Domain;
using BelneVik.Mobile.Infrastructure;
using Plugin.Settings;
using com.cynelin.co.app.App;
using BelneVik.Mobile.Domain.Data.Interfaces;

namespace com.cynelin.co.app.Helpers
{
    public static class IntentExtensions
    {
        public static bool? GetNullableBoolExtras(this Intent intent, string key)
        {
            if (intent.HasExtra(key))
            {
                return intent.GetBooleanExtra(key, false);
            }

            return null;
        }

        public static LoginStatus? GetNullableLoginStatusExtras(this Intent intent, string key)
        {
            // The extra must be a string naming a LoginStatus member, matched case-sensitively, or
            // Enum.Parse throws.
            return intent.HasExtra(key) ? (LoginStatus?) Enum.Parse(typeof(LoginStatus), intent.GetStringExtra(key)) : null;
        }
    }
}
