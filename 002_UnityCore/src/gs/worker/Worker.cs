/*
 * Declares a worker with idle, running, waiting and stopped states, driven by a delegate that
 * reports pending work, performs it and is told when idle.
 */
using System;

namespace gs.worker {
	public delegate void WorkerDelegateEvent( object sender, string args );

	public interface Worker {

		WorkerDelegate Delegate { get; set; }

		bool Idle { get; }

		bool Running { get; }

		bool Waiting { get; }

		bool Stopped { get; }

		void notify( bool immediate );

		void resume( int delay = 0 );

		void restart();

		void stop();

	}

	public interface WorkerDelegate {

		bool hasWork( Worker worker );

		void doWork( Worker worker );

		void idle( Worker worker );

		event WorkerDelegateEvent Dispatch;

	}
}
