/*
 * Adds a loan command to the ship terminal and applies loans to quota and credits. Awake builds
 * the terminal nodes: a "loan" keyword leading to a node marked with buy index -67, a help node,
 * and a confirmation node whose confirm and deny options lead to result nodes, the confirm result
 * marked -68. The terminal patch intercepts those two markers, stores the amount in
 * currentLoanAmount and, on confirmation, calls TakeLoan.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using BepInEx;
using LethalLib.Modules;
using Unity.Netcode;
using GameNetcodeStuff;
using HarmonyLib;
using TMPro;

namespace ImmersiveCompany
{
    public class ImmersiveFinancialsNetManager : NetworkBehaviour
    {
        public static ImmersiveFinancialsNetManager instance;

        /// <summary>
        /// Fraction added on top of each loan when raising quota; the help text states its rate as
        /// separate fixed text.
        /// </summary>
        private float loanInterest = 0.2f; // 0.2 = 20%

        public TerminalNode loan_HelpNode;
        public TerminalNode loan_TakeNode;
        public TerminalNode loan_VerifyNode;
        /// <summary>
        /// Amount parsed from the last loan command, held here until confirm; it stays zero until a
        /// positive amount is requested.
        /// </summary>
        public int currentLoanAmount;

        void Awake()
        {
            instance = this;
            SetupFinanceSystem();
        }

        /// <summary>
        /// Quota rises by the amount times 1.2, rounded to the nearest integer, while credits rise
        /// by the bare amount: a loan of 100 on a quota of 300 gives a quota of 420 and 100 more
        /// credits. Only this instance's TimeOfDay and Terminal are changed here.
        /// </summary>
        internal void TakeLoan(int loanAmount)
        {
            TimeOfDay timeOfDay = TimeOfDay.Instance;
            // GetComponent relies on this manager sitting on the Terminal's own object, which the
            // plugin's binding call arranges.
            Terminal terminal = base.gameObject.GetComponent<Terminal>();

            // Modify profit quota and credits
            timeOfDay.profitQuota = Mathf.RoundToInt(timeOfDay.profitQuota + (loanAmount * (1 + loanInterest)));
            terminal.groupCredits += loanAmount;
        }

        /// <summary>
        /// Sets the nouns as the node's options, appends the node to the terminal's node list and
        /// rebuilds allKeywords as a new array with the keyword appended, because an array cannot
        /// grow in place.
        /// </summary>
        public void RegisterTerminalEntry(TerminalKeyword keyword, CompatibleNoun[] nouns, TerminalNode node)
        {
            Terminal terminal = base.gameObject.GetComponent<Terminal>();

            node.terminalOptions = nouns;
            terminal.terminalNodes.terminalNodes.Add(node);

            List<TerminalKeyword> keywordList = new List<TerminalKeyword>();
            var allKeywords = terminal.terminalNodes.allKeywords;
            keywordList.AddRange(allKeywords);
            keywordList.Add(keyword);

            terminal.terminalNodes.allKeywords = keywordList.ToArray();
        }

        public void SetupFinanceSystem()
        {
            Terminal terminal = base.gameObject.GetComponent<Terminal>();

            loan_TakeNode = ScriptableObject.CreateInstance<TerminalNode>();
            // -67 is a marker rather than a real item index; the terminal patch matches it to
            // start the loan flow.
            loan_TakeNode.buyItemIndex = -67;
            // The keyword targets loan_TakeNode and is also that node's only noun option.
            TerminalKeyword loanKeyword = LethalLib.Modules.TerminalUtils.CreateTerminalKeyword("loan", true, null, loan_TakeNode, null);
            CompatibleNoun[] loanNouns = new CompatibleNoun[]
            {
                        new CompatibleNoun()
                        {
                            noun = loanKeyword,
                            result = loan_TakeNode
                        }
            };
            loan_TakeNode.acceptAnything = false;
            RegisterTerminalEntry(loanKeyword, loanNouns, loan_TakeNode);

            loan_HelpNode = ScriptableObject.CreateInstance<TerminalNode>();
            // The help node has no keyword of its own; the terminal patch loads it directly when
            // no number follows the command.
            loan_HelpNode.acceptAnything = true;
            loan_HelpNode.clearPreviousText = true;
            loan_HelpNode.displayText = "Finance help: \n\nLoans add to your quota! Use with care. \n" +
                                        "Current interest rate: 20% \n\n" +
                                        "\nTake loan example: \n" +
                                        "loan 100 \n\n";

            loan_VerifyNode = ScriptableObject.CreateInstance<TerminalNode>();
            // Loaded by the patch after a positive amount; typing confirm or deny selects one of
            // the two result nodes built below.
            loan_VerifyNode.isConfirmationNode = true;
            loan_VerifyNode.acceptAnything = false;
            loan_VerifyNode.clearPreviousText = true;
            loan_VerifyNode.displayText = "Are you sure?";

            TerminalNode loan_ConfirmNode = ScriptableObject.CreateInstance<TerminalNode>();
            // -68 marks confirmation; the terminal patch takes the loan when this node is about to
            // load.
            loan_ConfirmNode.buyItemIndex = -68;
            loan_ConfirmNode.displayText = "Loan taken. \n";
            TerminalNode loan_DenyNode = ScriptableObject.CreateInstance<TerminalNode>();
            loan_DenyNode.displayText = "Loan cancelled. \n";
            loan_VerifyNode.terminalOptions = new CompatibleNoun[]
            {
                        new CompatibleNoun() { noun = LethalLib.Modules.TerminalUtils.CreateTerminalKeyword("confirm"), result = loan_ConfirmNode },
                        new CompatibleNoun() { noun = LethalLib.Modules.TerminalUtils.CreateTerminalKeyword("deny"), result = loan_DenyNode }
            };
        }
    }
}
