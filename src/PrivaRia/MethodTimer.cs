/*
 * Counts run calls and invokes the action on every call once the count reaches time, until
 * reset_cnt or reregist sets the count back to zero.
 */
namespace PrivaRia
{
	public class MethodTimer{
		private uint _cnt;
		private uint _time;
		private System.Action _act;

		public MethodTimer(uint time, System.Action act){
			reregist(time, act);
		}

		public void run(){
			if (++_cnt >= _time){
				_act();
			}
		}

		public void reset_cnt(){
			_cnt = 0;
		}

		public void reregist(uint time, System.Action act){
			_cnt = 0;
			_time = time;
			_act = act;
		}
	}
}
