using UnityEngine;

namespace EasyInput.Core
{
	public class Motion
	{
		/// <summary>
		/// The forward(z), side(x) and up(y) motion directions
		/// </summary>
		public Vector3 velocity;

		/// <summary>
		/// The forward(z), side(x) and up(y) motion positions
		/// </summary>
		public Vector3 position;

		/// <summary>
		/// The rotation around the axis x, y and z (pitch, roll, yaw) in radians. 
		/// </summary>
		public Vector3 rotationRate;
		
		/// <summary>
		/// Holds the rotation origin around the axis x, y and z (pitch, roll, yaw) in Quaternion units .
		/// </summary>
		public Quaternion orientation;
		
		/// <summary>
		/// Holds the current unreliable axis flag.
		/// </summary>
		private EasyInputConstants.COMPONENT_AXIS currentUnreliableAxis;

		/// <summary>
		/// Leaves every field at its default, so orientation starts as the all-zero quaternion, not
		/// Quaternion.identity, until a reading sets it.
		/// </summary>
		public Motion ()
		{
		}
	}	
}
