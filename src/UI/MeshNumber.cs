using UnityEngine;

namespace Ixrito.UI
{
	/** Implement a multi-digit LED that can be set in the inspector or via script. */
	public class MeshNumber : MonoBehaviour
	{
		private enum ALIGNMENT { CENTER, LEFT };
		private enum AXIS { X, Y, Z };
		/** Options to control the state of this object.  READY means the system has
		 * end initialized and is ready for SetNumber() calls from outside classes.
		 * Otherwise, the LIMBO state means that the MeshNumber is waiting for something
		 * from an external class.  
		 */
		private enum STATE { LIMBO, READY };
		
		/** Provide an array of meshes representing numbers, zero through 9 */
		public Mesh[] Numbers = new Mesh[10];
		/** Maximum number of supported digits */
		public int MaxDigits = 10;
		/** Provide a material to use with the digit meshes */
		public Material Material;
		/** Control the scale of each digit */
		public Vector3 Scale = Vector3.one;
		/** Control the space between digits */
		public float Spacing = 0.1f;
		// Provide a prefix mesh, perhaps a "-"
		public Mesh Prefix;
		/** Reverse Direction */
		public bool ReverseDirection = false;
		/** Rotation applied to each digit */
		public Vector3 MeshRotation = Vector3.zero;
		/** Alignment of Mesh Numbers within the bounding box of the larger parent */
		[SerializeField]
			private ALIGNMENT _alignment = ALIGNMENT.LEFT;
		/** Provide an orientation in which the numbers are added to the larger parent */
		[SerializeField]
			private AXIS _translationAxis;
		/** Array of children containing MeshFilters with the Numbers meshes */
		private GameObject[] _digits;
		/** Array containing pointers to the MeshFilters attached to the _digits children objects */
		private MeshFilter[] _meshFilters;
		/// <summary>
		/// Dirty flag, so several SetNumber calls in one frame cause only one rebuild.
		/// </summary>
		private bool _set;
		[SerializeField]
			private int _value = 0;
		/// <summary>
		/// Starts as LIMBO, the first member, so Update ignores requests until Start sets READY.
		/// </summary>
		private STATE _state;
		
		/** Spawn the MeshNumber */
		void Start()
		{
			// create children for _digits
			_digits = new GameObject[MaxDigits];
			// Both arrays are sized once here, and Set() loops to MaxDigits, so MaxDigits must not
			// grow after Start.
			_meshFilters = new MeshFilter[MaxDigits];
			
			for (int d = 0; d < MaxDigits; d++)
			{
				// create gameobject for this digit
				_digits[d] = new GameObject("" + d);
				// Digits share this object's layer so cameras and culling treat them the same as
				// the parent.
				_digits[d].layer = gameObject.layer;

				// create MeshFilter for this digit
				_meshFilters[d] = _digits[d].AddComponent<MeshFilter>();
				// create MeshRenderer for this digit
				_digits[d].AddComponent<MeshRenderer>().sharedMaterial = Material;
			
				// match position
				_digits[d].transform.position = transform.position;
				// match rotation
				_digits[d].transform.rotation = transform.rotation;
				// scale down
				_digits[d].transform.localScale = Scale;
				// update parent
				_digits[d].transform.parent = gameObject.transform;
				// rotate sprite
				_digits[d].transform.localRotation = Quaternion.Euler(MeshRotation);
				
			} // end for
			_state = STATE.READY;
			// Forces the first Update to show the _value set in the inspector.
			_set = true;
		}
		
		/** Update every frame, calling update sign when changes are made */
		void Update()
		{
			switch (_state)
			{
			case STATE.READY:
				
				if (_set)
				{
					_set = false;
					Set();
				}
				
				break;
			} // end switch
		}
		
		/** Set the MeshNumber to display a number.  Number of digits displayed is equal to
		 * the string length, while the MaxDigits will teminate number length.
		 * @param number Number to be displayed.
		 */
		public void SetNumber(int number)
		{
			// Only stored here; the meshes change on the next Update after Start.
			_value = number;
			_set = true;
		}
						
		/** Update the displayed value */
		void Set()
		{
			int i;
			int j;
			float offset = 0;
			float space = 0;
			float total = 0;
			float alignment = 0;
			
			// convert number to string
			string number = Mathf.Abs(_value).ToString();
			
			// for each sprite
			for (i = 0, j = 0; i < MaxDigits; i++)
			{
                // i walks slots and j walks digits. A prefix takes slot 0 without using a digit,
                // so at most MaxDigits - 1 digits then show. Trailing digits beyond the slots are
                // dropped, so 12345 in 3 slots shows 123. The sign is dropped, and the prefix
                // shows for positive values too.
                if (j < number.Length)
				{
					// if the prefix is set, and this is the first iteration through the loop
					if ((Prefix != null) && (i == 0))
					{
						// assign prefix mesh
						_meshFilters[i].sharedMesh = Prefix;
						_meshFilters[i].mesh = Prefix;
					}
					else
					{
						// assign next mesh
						_meshFilters[i].sharedMesh = Numbers[number[j] - '0'];
						j++;
					}
						
					// reset position
					_digits[i].transform.localPosition = Vector3.zero;
					// move along the axis to place the mesh numbers
					switch (_translationAxis)
					{
					case AXIS.X:
						space = _meshFilters[i].sharedMesh.bounds.size.x + Spacing;
						// Each digit sits half its space before the running offset. With width 1,
						// Spacing 0.1 and Scale.x 1, space is 1.1 and positions are -0.55, 0.55
						// and 1.65.
						_digits[i].transform.Translate((offset - space / 2) * Scale.x, 0, 0);
						break;
					case AXIS.Y:
						space = _meshFilters[i].sharedMesh.bounds.size.y + Spacing;
						_digits[i].transform.Translate(0, (offset - space / 2) * Scale.y, 0);
						break;
					case AXIS.Z:
						space = _meshFilters[i].sharedMesh.bounds.size.z + Spacing;
						_digits[i].transform.Translate(0, 0, (offset - space / 2) * Scale.z);
						break;
					}
					// modify offest per number direction
					if (ReverseDirection)
					{
						offset = offset - space;
					}
					else
					{
						offset = offset + space;
					}
															
					total = total + space;
				}
				else
				{
					// Unused slots keep their GameObject but render nothing.
					_meshFilters[i].sharedMesh = null;
				}
			} // end for
			
			// if centered, calculate translation per digit
			if (_alignment == ALIGNMENT.CENTER)
			{
				// subtract off the space added from last digit.
				total = total - space;
				
				// define translation axis
				switch (_translationAxis)
				{
					case AXIS.X:
						// Three slots of 1.1 give a total of 2.2 once the last is removed, so the
						// shift is 1.1.
						alignment = (total / 2) * Scale.x;
						break;
					case AXIS.Y:
						alignment = (total / 2) * Scale.y;
						break;
					case AXIS.Z:
						alignment = (total / 2) * Scale.z;
						break;
				}
				// modify offset per alignment direction
				if (!ReverseDirection)
				{
					// Forward layouts grow positive and so shift negative; reversed ones grow
					// negative and shift positive.
					alignment = -alignment;
				}
				
				// for each sprite, update localPosition using alignment offset
				for (i = 0; i < MaxDigits; i++)
				{
					switch (_translationAxis)
					{
					case AXIS.X:
						_digits[i].transform.Translate(alignment, 0, 0);
						break;
					case AXIS.Y:
						_digits[i].transform.Translate(0, alignment, 0);
						break;
					case AXIS.Z:
						_digits[i].transform.Translate(0, 0, alignment);
						break;
					}
				} // end for
			} // end if
		}
	}
}
