/*
 * Base for animated demo graphs. A 20 ms System.Timers.Timer, started in the constructor, moves
 * the protected seed on each tick and calls Update, which subclasses override to rebuild Data from
 * seed and maxSeed. OnDispose stops and detaches the timer.
 */
using System.Windows;

namespace PRIROLOR.Platform.Presentation.Contour
{
	public abstract class CompositeGraphDataLive : CompositeGraphData {

		private System.Timers.Timer timer;

		public CompositeGraphDataLive() {
			timer = new System.Timers.Timer(20);	// 20 ms - 50 Hz dynamic
			timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
			timer.Start();
		}
		protected override void OnDispose() {
			base.OnDispose();
			this.timer.Stop();
			timer.Elapsed -= new System.Timers.ElapsedEventHandler(timer_Elapsed);
			timer = null;
		}

		protected int seed = 0;
		protected int maxSeed = 8;
		protected bool live = true;

		private bool backward = false;

		/// <summary>
		/// Elapsed runs on a thread-pool thread, so Update is called off the UI thread.
		/// </summary>
		private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
			if (live == false) return;
			if (this.backward) {
				this.seed -= 2;
			}
			else {
				this.seed += 2;
			}
			// seed bounces between 0 and maxSeed in steps of 2. With maxSeed 8 it goes 0,2,4,6,8,
			// then 10 turns it back to 7,5,3,1, then -1 turns it forward to 1.
			if (this.seed > this.maxSeed) {
				this.backward = true;
				this.seed = this.maxSeed - 1;
			}
			if (this.seed < 0) {
				this.backward = false;
				this.seed = 1;
			}
			this.Update();
		}

		protected override bool GetIsVerticalMaxHoldEnabled() {
			return true;
		}

	}
}
