// Stand-in for the app store's billing service behind the real-money purchases. There is no app
// store here: every purchase and restore answers unpaid. Only a test's own call to AnswerPaid makes
// it answer paid.
using System.Collections.Generic;
using UnityEngine;

public static class Billing
{
    static bool s_paid;
    static readonly List<string> s_owned = new List<string>();

    public static void AnswerPaid(bool paid)
    {
        s_paid = paid;
    }

    /// <summary>
    /// True when the purchase is paid.
    /// </summary>
    public static bool Purchase(string productId)
    {
        Debug.Log("Billing: " + productId + (s_paid ? " paid" : " unpaid"));
        if (s_paid && !s_owned.Contains(productId))
        {
            s_owned.Add(productId);
        }
        return s_paid;
    }

    /// <summary>
    /// The products paid for before, or null when the restore is not answered.
    /// </summary>
    public static string[] Restore()
    {
        Debug.Log("Billing: restore" + (s_paid ? "" : " unpaid"));
        return s_paid ? s_owned.ToArray() : null;
    }
}
