using CytaLin.Commons.Interfaces;
using System;
using System.Threading.Tasks;

namespace AlbeLix.Helper
{
	public static class TaskHelper
	{
		#region Public methods

		/// <summary>Helper method to simplify the boilerplate code required to log errors in case the called method works async without await (fire and forget)</summary>
		/// <param name="func">Async method to execute</param>
		/// <param name="logger">Logger to use</param>
		/// <exception cref="ArgumentNullException">Exceptions are thrown if func or logger is null</exception>
		public static void RunAsyncMethodAndLogErrors(Func<Task> func, ICytaLin logger)
		{
			if (func == null) throw new ArgumentNullException(nameof(func));
			if (logger == null) throw new ArgumentNullException(nameof(logger));

			func().ContinueWith(task =>
			{
				if (task.Exception != null)
				{
					foreach (var exception in AggregateExceptionHelper.GetInnerExceptions(task.Exception))
					{
						logger.Error(exception);
					}
				}
			});
		}

		#endregion
	}
}
