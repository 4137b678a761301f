/*
 * Pairs a device identifier string with its DeviceIDType kind.
 */
using System.Security.Cryptography;
using UnityEngine;
using QuabeRex;

namespace QuabeRex
{
	public class DeviceID
	{
		public DeviceIDType		type;
		public string			id;
	}
}
