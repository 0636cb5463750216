/*
 * Runs an action every cycle calls of run: MethodTimer fires it once its count reaches cycle, and
 * the flag then restarts the count from zero.
 */
namespace PrivaRia
{
	// div function by time cycle  
	public class CyclicMethod{
		private MethodTimer	_method_timer;
		private bool		_reset_flag;

		public CyclicMethod(uint cycle, System.Action act){
			_method_timer = new MethodTimer(cycle, () => {
				act();
				_reset_flag = true;
			});
			_reset_flag = false;
		}

		public void run(){
			// 時限メソッド実行
			_method_timer.run();

			if (_reset_flag){
				_method_timer.reset_cnt();
				_reset_flag = false;
			}
		}
	}
}
