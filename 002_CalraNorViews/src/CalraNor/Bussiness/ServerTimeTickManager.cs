/*
 * Raises a repeating tick event from a shared System.Timers.Timer. Callers run ReadConfiguration
 * to load the tick interval, then Init, which subscribes the class's own handler, creates the
 * timer once and starts it. Each elapsed tick passes through TimerElapsedEventHandler and
 * DoTriggerTimeTickEvent to the OnServerTimeTickEvent subscribers. ShutDown stops and disposes the
 * timer, which is static and so shared by every instance.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Timers;
using CalraNor.Common;
using CalraNor.Common.Eargs;
using CalraNor.Common.Log;
using Timer = System.Timers.Timer;

namespace CalraNor.Bussiness
{
    public class ServerTimeTickManager
    {
        //Timer time intervals
        public const string TIME_TICK_KEY = "TimeTick";

        /// <summary>
        /// Tick period in milliseconds, set only by ReadConfiguration; it stays 0 if that call is
        /// skipped or fails, and StartTimer then raises it to 500.
        /// </summary>
        private int timeTickInterval;

        //main timer;
        private static Timer mainTimer;

        private static ServerTimeTickManager instance = null;
        public static ServerTimeTickManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new ServerTimeTickManager();
                return instance;
            }
        }

        /// <summary>
        /// OtherServerTimeTickEvent
        /// </summary>
        public event EventHandler<EargsTimeTick> OnServerTimeTickEvent;

        /// <summary>
        /// Create timer.
        /// </summary>
        private void CreateTimer()
        {
            if (mainTimer == null)
            {
                //create main time.
                mainTimer = new Timer();
                mainTimer.Elapsed +=
                    new ElapsedEventHandler(TimerElapsedEventHandler);
                // StartTimer overwrites this 2000 ms value with the configured interval before the
                // timer first runs.
                mainTimer.Interval = RenbeviaParams.SYSTEM_TIMER_ELASPED_INTERVAL;
                // AutoReset keeps the timer firing every interval; Enabled false means nothing
                // fires until StartTimer.
                mainTimer.AutoReset = true;
                mainTimer.Enabled = false;
            }
        }

        private void StartTimer(int mills)
        {
            // Intervals under 500 ms are clamped, so a configured 300 or an unread 0 both become
            // 500, while 1000 stays 1000.
            if (mills < 500)
            {
                mills = 500;
            }
            // A running timer keeps its current interval, so a second start call changes nothing;
            // with no timer created, nothing happens.
            if (mainTimer != null && mainTimer.Enabled != true)
            {
                mainTimer.Interval = mills;
                mainTimer.Start();
            }
        }

        /// <summary>
        /// Stop Timer
        /// </summary>
        public void StopTimer()
        {
            if (mainTimer != null)
                mainTimer.Stop();
        }

        /// <summary>
        /// Dispose Timer
        /// </summary>
        public void DisposeTimer()
        {
            if (mainTimer != null)
            {
                mainTimer.Stop();
                mainTimer.Dispose();
                // Clearing the field lets CreateTimer build a fresh timer on a later Init and
                // makes a repeated call do nothing.
                mainTimer = null;
            }
        }

        /// <summary>
        /// Timer Event Handler.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void TimerElapsedEventHandler(object source, ElapsedEventArgs e)
        {
            // Elapsed runs on a thread-pool thread because no SynchronizingObject is set, so
            // subscribers are called off the UI thread.
            DoTriggerTimeTickEvent(null);
            return;
        }

        private void DoTriggerTimeTickEvent(Object dummyObj)
        {
            if (OnServerTimeTickEvent != null)
            {
                EventHandlerTrigger.TriggerEvent(OnServerTimeTickEvent, this, new EargsTimeTick());
            }
        }

        /// <summary>
        /// Init the event handlers.
        /// </summary>
        public void Init()
        {
            //add timetick event handler.
            OnServerTimeTickEvent +=
                new EventHandler<EargsTimeTick>(ServerTimeTickEventHandler);
            //Create a new timer to drive op event.
            CreateTimer();
            // Uses whatever ReadConfiguration stored, so that call must come first for the
            // configured period to apply.
            StartTimer(timeTickInterval);
        }

        /// <summary>
        /// Read Configuration.
        /// </summary>
        public void ReadConfiguration()
        {
            try
            {
                //Timer duration interval.
                this.timeTickInterval = ConfigHelper.GetConfigInt(TIME_TICK_KEY);
            }
            catch (Exception e)
            {
                // Any exception while reading is only logged, and the interval keeps its earlier
                // value.
                Logger.LogError("SortInfoManager.ReadConfiguration",
                    "【ServerInfo】：" + "  SortInfoManager read configuration Failed : " + e.Message);
            }
        }

        /// <summary>
        /// Shut down the Server info manager.
        /// </summary>
        public void ShutDown()
        {
            CloseAllTimer();
        }

        //SvrTime event handler.
        private void ServerTimeTickEventHandler(object sender, EargsTimeTick args)
        {
            try
            {
            }
            catch (Exception e)
            {
                Logger.LogError("ServerTimeTickHandler", "【Bussiness】： " + e.Message);
            }
        }

        private void CloseAllTimer()
        {
            StopTimer();
            DisposeTimer();
        }
    }
}
