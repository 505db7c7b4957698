/*
 * Joins the messages of an exception and each inner exception, outermost first, with single
 * spaces, skipping empty ones. For example, "A" wrapping "" wrapping "B" gives "A B"; a null
 * argument throws.
 */
using System;
using System.Linq;
using System.Text;

namespace BankingBrowser {
	static class ExcHelp {

		public static string GetAllMessages(this Exception ex) {
			if (ex == null) {
				throw new ArgumentNullException(nameof(ex));
			}

			StringBuilder sb = new StringBuilder();

			for (/*ex from the argument*/;
				ex != null;
				ex = ex.InnerException) {
				if (string.IsNullOrEmpty(ex.Message)) {
					continue;
				}

				if (sb.Length > 0) {
					sb.Append(" ");
				}
				sb.Append(ex.Message);
			}

			return sb.ToString();
		}
	}
}
