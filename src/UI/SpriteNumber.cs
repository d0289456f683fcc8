/*
 * Displays an integer as a row of child sprite objects, one per character, with an optional prefix
 * sprite in the first slot. Start creates MaxDigits children that share this object's layer,
 * position, rotation and sort order. After that, Update rebuilds the row whenever SetNumber stores
 * a new value, or reapplies Colour when UpdateColour was called. Both requests are flags handled
 * on a later frame. A rebuild takes precedence, so a pending colour update then runs one frame
 * later.
 */
using UnityEngine;

namespace Ixrito.UI
{
    public class SpriteNumber : MonoBehaviour 
    {
        public enum ALIGNMENT
        {
            CENTER,
            LEFT
        }

        /// <summary>
        /// Indexed by digit value, so entry 0 is the sprite for '0'; ten entries cover every digit.
        /// </summary>
        public Sprite[] Numbers = new Sprite[10];
        public Sprite Prefix = null;
        /// <summary>
        /// Fixed at Start. Characters beyond this many slots are not shown, and a prefix takes one
        /// of the slots.
        /// </summary>
        public int MaxDigits = 10;
        public float Spacing = 0.0f;
        public Vector3 Scale = Vector3.one;

        [SerializeField]
        private ALIGNMENT _alignment;

        public Color Colour = Color.white;
        private GameObject[] _digits;
        private SpriteRenderer[] _sprites;

        [SerializeField]
        private int _value;
        [SerializeField]
        private int _orderInLayer;

        enum STATE
        {
            LIMBO,
            READY
        }
        private STATE _state;
        private bool _set;
        private bool _updateColour;

        private void Start()
        {
            _digits = new GameObject[MaxDigits];
            _sprites = new SpriteRenderer[MaxDigits];

            for(int i = 0; i < MaxDigits; i++)
            {
                _digits[i] = new GameObject(i.ToString());
                _digits[i].layer = gameObject.layer;
                _sprites[i] = _digits[i].AddComponent<SpriteRenderer>();
                _sprites[i].sortingOrder = _orderInLayer;
                _digits[i].transform.position = transform.position;
                _digits[i].transform.rotation = transform.rotation;
                _digits[i].transform.localScale = Scale;
                _digits[i].transform.parent = gameObject.transform;
            }

            _state = STATE.READY;
            // Forces a first Set so the initial serialized _value is drawn.
            _set = true;
        }

        private void Update()
        {
            switch(_state)
            {
                case STATE.LIMBO:
                    break;

                case STATE.READY:
                    if(_set)
                    {
                        _set = false;
                        Set();
                    }
                    else
                    {
                        if(_updateColour)
                        {
                            _updateColour = false;
                            ApplyColour();
                        }
                    }
                    break;
            }
        }

        public void SetNumber(int number)
        {
            // Equal values are ignored, so repeated calls with the same number cause no rebuild.
            if(_value != number)
            {
                _value = number;
                _set = true;
            }        
        }

        public void UpdateColour()
        {
            _updateColour = true;
        }

        private void ApplyColour()
        {
            for(int i = 0; i < MaxDigits; i++)
            {
                _sprites[i].color = Colour;
            }
        }

        private void Set()
        {
            string number = _value.ToString();

            int p = 0;
            int c = 0;

            float left = 0.0f;
            float space = 0.0f;
            float previousSpace = 0.0f;
            float width = 0.0f;
            float extraX = 0.0f;

            // Each used slot is reset to the origin and then shifted right by the running
            // centre-to-centre distance; unused slots get a null sprite.
            for(int i = 0; i < MaxDigits; i++)
            {
                _sprites[i].color = Colour;

                if(p < number.Length)
                {
                    // The prefix fills slot 0 without using up a character, so p lags one behind i
                    // after it.
                    if(Prefix != null && i == 0)
                        _sprites[i].sprite = Prefix;
                    else
                    {
                        // The character code minus '0' gives the digit's index into Numbers.
                        _sprites[i].sprite = Numbers[number[p] - '0'];
                        p++;
                    }

                    _digits[i].transform.localPosition = Vector3.zero;

                    Bounds bounds = _sprites[i].sprite.bounds;

                    space = bounds.size.x + Spacing;

                    if(i > 0)
                    {
                        previousSpace = _sprites[i-1].sprite.bounds.size.x + Spacing;

                        // Adjacent centres are half of each slot's space apart. Example: sprite
                        // widths 1 and 0.5 with Spacing 0.1 give (1.1 + 0.6) / 2 = 0.85.
                        left += (previousSpace + space)/2;
                        width += (space + previousSpace) / 2;
                        _digits[i].transform.Translate(left * Scale.x, 0.0f, 0.0f);
                    }
                    else
                        width += space;
                }
                else
                    _sprites[i].sprite = null;

            }

            if(_alignment == ALIGNMENT.CENTER)
            {
                // Subtracting the last slot's space leaves, for equal-width sprites, the distance
                // between the first and last centres; shifting every slot back by half of it
                // centres the row. Example: three slots of space 1 give 3 − 1 = 2 and a shift of
                // 1, moving centres 0, 1, 2 to −1, 0, 1.
                width = width - space;
                extraX = (width / 2) * Scale.x;

                for(c = 0; c < MaxDigits; c++)
                {
                    _digits[c].transform.Translate(-extraX, 0.0f, 0.0f);
                }
            }
        }
    }
}
