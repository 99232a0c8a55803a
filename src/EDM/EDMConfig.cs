using System;

namespace ValroVex.EDM
{
	public sealed class EDMConfig
	{
	}
}
