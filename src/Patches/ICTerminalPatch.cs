/*
 * Intercepts the terminal's node-loading step to run the loan flow built by the financials
 * manager, letting every other node load as usual.
 */
using GameNetcodeStuff;
using HarmonyLib;
using Unity;
using UnityEngine;
using System.Text.RegularExpressions;
using TMPro;

namespace ImmersiveCompany.Patches
{
    [HarmonyPatch(typeof(Terminal))]
    class ICTerminalPatch
    {
        [HarmonyPatch("LoadNewNodeIfAffordable")]
        [HarmonyPrefix]
        internal static bool LoadNewNodeIfAffordablePatch(Terminal __instance, TerminalNode node)
        {
            // Returning false skips the game's affordability handling; the confirmation node is
            // loaded directly once the loan is applied.
            if (node.buyItemIndex == -68) // loan confirmed
            {
                ImmersiveFinancialsNetManager.instance.TakeLoan(ImmersiveFinancialsNetManager.instance.currentLoanAmount);
                __instance.LoadNewNode(node);
                return false;
            }
            if (node.buyItemIndex == -67) // loan
            {
                Debug.Log("Loan program start.");
                int loanAmount = 0;
                try
                {
                    // Takes the first run of digits in the typed line: "loan 250" gives 250, while
                    // "loan" alone gives empty text and shows help.
                    string loanAmountText = Regex.Match(__instance.inputFieldText.text, @"\d+").Value;
                    if (loanAmountText == "" || loanAmountText == null)
                    {
                        Debug.Log("Loan help");
                        __instance.LoadNewNode(ImmersiveFinancialsNetManager.instance.loan_HelpNode);
                    }
                    else
                    {
                        // int.Parse throws for digit runs above 2147483647, such as ten nines; the
                        // empty catch then leaves loanAmount at 0.
                        loanAmount = int.Parse(loanAmountText);
                        Debug.Log("Loan amount: " + loanAmount.ToString());
                    }
                }
                catch{}

                // Zero, including "loan 0", loads no further node; a positive amount is stored and
                // the confirmation prompt shown.
                if (loanAmount > 0)
                {
                    ImmersiveFinancialsNetManager.instance.currentLoanAmount = loanAmount;
                    __instance.LoadNewNode(ImmersiveFinancialsNetManager.instance.loan_VerifyNode);
                }
                return false;
            }
            else return true;

        }
    }
}
