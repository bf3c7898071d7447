/*
 * Runs the OnClick callback when the button is clicked. Unless AllowSpam is set, it drops any
 * click that arrives while an earlier run is still in progress, and it keeps the button blocked
 * for at least ReactivationDelay milliseconds, even when the callback finishes sooner.
 */
using Microsoft.AspNetCore.Components;
using System.Threading;
using System.Threading.Tasks;

namespace com.evrivo.lib.BlazorComponents.Components.Buttons
{
    public partial class AbstractButton : ComponentBase
    {
        [Parameter]
        public EventCallback OnClick { get; set; } = EventCallback.Empty;

        [Parameter]
        public bool AllowSpam { get; set; }

        [Parameter]
        public int ReactivationDelay { get; set; } = 250;

        private readonly SemaphoreSlim _isRunningSemaphore = new SemaphoreSlim(1);

        private bool _isRunning;

        protected async Task _onClick()
        {
            if (AllowSpam)
            {
                await OnClick.InvokeAsync();
                return;
            }

            await _isRunningSemaphore.WaitAsync(1);
            if (_isRunning)
            {
                _isRunningSemaphore.Release();
                return;
            }
            _isRunning = true;
            _isRunningSemaphore.Release();

            try
            {
                // The callback and the delay start together, and the guard clears only when the
                // later of the two ends. For example, a 50 ms callback still blocks clicks for the
                // default 250 ms.
                var clickTask = OnClick.InvokeAsync();
                var delayTask = Task.Delay(ReactivationDelay);
                await Task.WhenAll(clickTask, delayTask);
            }
            finally
            {
                // Clearing the flag in finally means an exception from the callback cannot leave
                // the button blocked for good.
                await _isRunningSemaphore.WaitAsync(1);
                _isRunning = false;
                _isRunningSemaphore.Release();
            }
        }
    }
}
