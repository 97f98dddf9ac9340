/*
 * Declares a single check of whether the clock is valid.
 */
namespace gs.servertime {
	public interface ServerTime {

		bool IsClockValid();

	}

}
