/*
 * Outcomes of an app store review prompt, including never shown and error.
 */
using System;

namespace AppFramework.Core.Models.Environment;

public enum AppStoreReviewStatus
{
    UserReviewed,
    NeverDisplayed,
    CanceledByUser,
    Error,
}
