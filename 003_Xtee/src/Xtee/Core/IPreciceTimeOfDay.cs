/*
 * Declares a contract whose implementers supply a DateTime on request.
 */
using System;

namespace Xtee.Core
{
	public interface IPreciceTimeOfDay
	{
		DateTime Resolve();
	}
}
