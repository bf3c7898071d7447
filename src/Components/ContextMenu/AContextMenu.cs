/*
 * Adds an optional delay in front of showing a context menu and lets any later show or hide call
 * cancel a show that is still waiting. Toggle and Hide, and the last step of ShowWithDelay, go
 * through the ContextMenu property to the concrete menu, so that property must be set before they
 * run. ShowWithDelay ends in that menu's Show, and HideAndCancelDelay ends in its Hide. A
 * semaphore guards only the swap of the shared cancellation source, not the wait itself.
 */
using System.Diagnostics.CodeAnalysis;
using BlazorComponentsMath;
using com.evrivo.lib.BlazorComponents.Components.ContextMenu.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace com.evrivo.lib.BlazorComponents.Components.ContextMenu;

public abstract class AContextMenu : ComponentBase, IDisposable
{
    /// <summary>
    /// Lets one caller at a time cancel and replace CancellationTokenSource, so each caller cancels
    /// the source the previous caller left.
    /// </summary>
    private readonly SemaphoreSlim _semaphoreSlim = new(1);

    protected AContextMenu ContextMenu { get; set; } = null!;

    /// <summary>
    /// Token for the pending delayed show; it is replaced after every cancel because a cancelled
    /// source cannot be reused.
    /// </summary>
    private CancellationTokenSource CancellationTokenSource { get; set; } = new();

    [Parameter] public ETrigger Trigger { get; set; } = ETrigger.None;

    [Parameter] public string VOffset { get; set; } = "0px";

    [Parameter] public string HOffset { get; set; } = "0px";

    [Parameter] public HashSet<ECloseTrigger> CloseTrigger { get; set; } = new() { ECloseTrigger.ClickOut };

    [Parameter] public HOrientation HorizontalOrientation { get; set; } = HOrientation.East;

    [Parameter] public VOrientation VertialOrientation { get; set; } = VOrientation.South;

    [Parameter] public HReferentiel HorizontalReferentiel { get; set; } = HReferentiel.Left;

    [Parameter] public VReferentiel VerticalReferentiel { get; set; } = VReferentiel.Bottom;

    [Parameter] public EventCallback OnShow { get; set; }

    [Parameter] public EventCallback OnHide { get; set; }

    [Parameter] public bool PositionMenuAuto { get; set; } = false;

    /// <summary>
    /// Delay to trigger Hover in ms, 0 to none
    /// </summary>
    [Parameter] public int TriggerDelay { get; set; }

    public virtual async Task Toggle(MouseEventArgs? args = null)
    {
        await ContextMenu.Toggle(args);
    }

    public virtual async Task Show(Pos? cursor)
    {
        await ShowWithDelay(cursor);
    }

    public virtual async Task Hide()
    {
        await ContextMenu.HideAndCancelDelay();
    }

    public async Task HideAndCancelDelay()
    {
        await _semaphoreSlim.WaitAsync();
        if (TriggerDelay > 0)
        {
            await CancellationTokenSource.CancelAsync();
            CancellationTokenSource = new CancellationTokenSource();
        }

        _semaphoreSlim.Release();
        await ContextMenu.Hide();
    }

    public async Task ShowWithDelay(Pos? cursor)
    {
        await _semaphoreSlim.WaitAsync();
        if (TriggerDelay > 0)
        {
            await CancellationTokenSource.CancelAsync();
            CancellationTokenSource = new CancellationTokenSource();
        }

        // With TriggerDelay 300 this waits 300 ms on the new token; with 0 or less the show is
        // immediate and nothing is cancelled.
        var delayTask = TriggerDelay > 0 ? Task.Delay(TriggerDelay, CancellationTokenSource.Token) : Task.CompletedTask;
        _semaphoreSlim.Release();

        try
        {
            await delayTask;
        }
        catch (TaskCanceledException)
        {
            // A newer ShowWithDelay or HideAndCancelDelay cancelled this wait, so the stale show
            // is dropped.
            return;
        }

        await ContextMenu.Show(cursor);
    }

    public void Dispose()
    {
        CancellationTokenSource?.Cancel();
    }
}
