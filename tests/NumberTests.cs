/*
 * Checks how SpriteNumber and MeshNumber lay out digit children: which sprite or mesh each child
 * shows, where it sits for each alignment, axis and direction, and how prefix, scale, spacing,
 * rotation, sorting order and colour carry over. Serialized fields such as _alignment are set
 * through Scene.Set, which parses enum names given as strings.
 */
using System.Linq;
using Ixrito.UI;
using UnityEngine;
using Xunit;

namespace Ixrito.Tests
{
    public class NumberTests : SceneTests
    {
        /// <summary>
        /// Children are read by index; with a prefix, child 0 holds it and the digits follow.
        /// </summary>
        private static Transform Digit(Component number, int index)
        {
            return number.transform.GetChild(index);
        }

        private static Sprite[] Sprites(float width)
        {
            return Enumerable.Range(0, 10).Select(i => new Sprite(width, 1.0f) { name = i.ToString() }).ToArray();
        }

        private static Mesh[] Meshes(Vector3 size)
        {
            return Enumerable.Range(0, 10).Select(i => new Mesh { name = i.ToString(), bounds = new Bounds(Vector3.zero, size) }).ToArray();
        }

        [Fact]
        public void SpriteNumberShowsItsValueFromTheLeftAfterThePrefixAndTakesANewColour()
        {
            GameObject numberObject = new GameObject("Number");
            numberObject.transform.position = new Vector3(1.0f, 0.0f, 0.0f);
            SpriteNumber number = numberObject.AddComponent<SpriteNumber>();
            number.Numbers = Sprites(0.5f);
            number.Prefix = new Sprite(0.3f, 1.0f) { name = "-" };
            number.MaxDigits = 4;
            number.Spacing = 0.1f;
            number.Scale = new Vector3(2.0f, 2.0f, 1.0f);
            Scene.Set(number, "_alignment", "LEFT");
            Scene.Set(number, "_orderInLayer", 3);
            Run(1);
            // Before any SetNumber the number shows 0, in child 1 after the prefix slot.
            Assert.Equal("0", Digit(number, 1).GetComponent<SpriteRenderer>().sprite.name);

            number.SetNumber(12);
            Run(1);
            // MaxDigits 4 gives four children, and the one past the value carries no sprite.
            SpriteRenderer[] digits = Enumerable.Range(0, 4).Select(i => Digit(number, i).GetComponent<SpriteRenderer>()).ToArray();
            Assert.Equal(new[] { "-", "1", "2" }, digits.Take(3).Select(d => d.sprite.name));
            Assert.Null(digits[3].sprite);
            // The gaps fit doubled sizes with doubled spacing: prefix to 1 is 0.3 + 0.2 + 0.5 =
            // 1.0, and 1 to 2 is 1.0 + 0.2 = 1.2, starting from the object at x = 1.
            Assert.Equal(new[] { 1.0f, 2.0f, 3.2f }, digits.Take(3).Select(d => (float)System.Math.Round(d.transform.position.x, 3)));
            Assert.All(digits, d => Assert.Equal(3, d.sortingOrder));

            Color red = new Color(1.0f, 0.0f, 0.0f, 1.0f);
            // Setting Colour alone repaints nothing; only UpdateColour pushes it to every digit,
            // prefix included.
            number.Colour = red;
            Run(1);
            Assert.Equal(Color.white, digits[0].color);
            number.UpdateColour();
            Run(1);
            Assert.All(digits, d => Assert.Equal(red, d.color));
        }

        [Fact]
        public void SpriteNumberCentredSitsAroundItsObject()
        {
            SpriteNumber number = new GameObject("Number").AddComponent<SpriteNumber>();
            number.Numbers = Sprites(0.5f);
            // _value is set before the first frame, so Start shows 12 at once; two half-unit
            // digits centred on the origin sit at ±0.25.
            Scene.Set(number, "_value", 12);
            Run(1);

            Assert.Equal(-0.25f, Digit(number, 0).position.x, 3);
            Assert.Equal(0.25f, Digit(number, 1).position.x, 3);
        }

        [Fact]
        public void MeshNumberShowsTheAbsoluteValueAlongXAfterThePrefix()
        {
            MeshNumber number = new GameObject("Number").AddComponent<MeshNumber>();
            number.Numbers = Meshes(new Vector3(0.5f, 1.0f, 0.1f));
            number.Prefix = new Mesh { name = "-", bounds = new Bounds(Vector3.zero, new Vector3(0.3f, 1.0f, 0.1f)) };
            number.MaxDigits = 4;
            number.Scale = new Vector3(2.0f, 2.0f, 2.0f);
            number.MeshRotation = new Vector3(45.0f, 0.0f, 0.0f);
            // The object's 30 degrees about x add to the 45-degree MeshRotation, giving 75 on each
            // digit; a tilt about x leaves x positions untouched.
            number.transform.rotation = Quaternion.Euler(new Vector3(30.0f, 0.0f, 0.0f));
            Run(1);

            // A negative value shows the prefix followed by the digits of its absolute value.
            number.SetNumber(-42);
            Run(1);
            MeshFilter[] digits = Enumerable.Range(0, 4).Select(i => Digit(number, i).GetComponent<MeshFilter>()).ToArray();
            Assert.Equal(new[] { "-", "4", "2" }, digits.Take(3).Select(d => d.sharedMesh.name));
            Assert.Null(digits[3].sharedMesh);
            Assert.Equal(new[] { -0.4f, 0.2f, 1.4f }, digits.Take(3).Select(d => (float)System.Math.Round(d.transform.position.x, 3)));
            Assert.Equal(75.0f, digits[1].transform.rotation.eulerAngles.x, 3);
        }

        [Fact]
        public void MeshNumberCentredInReverseAlongY()
        {
            MeshNumber number = new GameObject("Number").AddComponent<MeshNumber>();
            number.Numbers = Meshes(new Vector3(0.5f, 1.0f, 0.1f));
            number.MaxDigits = 2;
            number.ReverseDirection = true;
            Scene.Set(number, "_alignment", "CENTER");
            Scene.Set(number, "_translationAxis", "Y");
            // SetNumber before the first frame still shows 12; reversed along Y the second digit
            // sits 1.1 below the first, with x unchanged.
            number.SetNumber(12);
            Run(1);

            Assert.Equal(0.0f, Digit(number, 0).position.y, 3);
            Assert.Equal(-1.1f, Digit(number, 1).position.y, 3);
            Assert.Equal(0.0f, Digit(number, 1).position.x, 3);
        }
    }
}
