/*
 * Plain data row pairing a material item id with its per-unit cost.
 */
using System;
using App.Net;

namespace App.Display
{
	public class ForgeRecipe
	{
		public UInt16 ItemId;

		public Endpoint Cost;
	}
}
