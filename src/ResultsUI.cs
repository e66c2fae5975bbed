/*
 * Reads four score categories, rounds each up and writes them into a single multi-line label.
 * Update shows the continue prompt once the wait is over, and Retry restarts directly.
 */
using UnityEngine;

/// <summary>
/// End-of-run results: shows rounded bonuses, then after 2.3s waits for Jump or Fire to restart.
/// </summary>
public class ResultsUI : MonoBehaviour
{
    public tk2dTextMesh resultsNumbers;
    public tk2dTextMesh pressEnterContinue;
    public PlayerActions playerActions;

    float timer;

    public void Start()
    {
        // GetSkillTotal is called before SKILL_TOTAL is read from scoreCategories below.
        StateDispatcher.resultsProvider.GetSkillTotal();

        // Mathf.Ceil rounds up, e.g. 12.1 shows as 13.
        var stateBonusCalulcated = Mathf.Ceil(StateDispatcher.resultsProvider.scoreCategories[ResultsProvider.STAGE_BONUS]);
        var regularbonusCalculated = Mathf.Ceil(StateDispatcher.resultsProvider.scoreCategories[ResultsProvider.REGULAR_BONUS]);
        var cashBonusCalculated = Mathf.Ceil(StateDispatcher.resultsProvider.scoreCategories[ResultsProvider.CASH_BONUS]);
        var skillTotalCalculated = Mathf.Ceil(StateDispatcher.resultsProvider.scoreCategories[ResultsProvider.SKILL_TOTAL]);

        // The three lines holding a single space push the skill total three rows below the cash
        // bonus.
        resultsNumbers.text = string.Format
        (
            "{0}\n{1}\n{2}\n \n \n \n{3}",
            stateBonusCalulcated,
            regularbonusCalculated,
            cashBonusCalculated,
            skillTotalCalculated
        );

        // timer stores the start time; Update measures elapsed time against it.
        timer = Time.time;

        playerActions = PlayerActions.CreateWithDefaultBindings();
    }

    public void Update()
    {
        if(Time.time - timer > 2.3f)
        {
            // After 2.3 seconds the prompt is activated again on every frame, and a Jump or Fire
            // press restarts.
            pressEnterContinue.gameObject.SetActive(true);

            if(playerActions.Jump.WasPressed || playerActions.Fire.WasPressed)
            {
                StateDispatcher.RestartGame();

            }
        }
    }

    public void Retry()
    {
        StateDispatcher.RestartGame();
    }
}
