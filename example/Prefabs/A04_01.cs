using System.Collections.Generic;
using A04_01_zero;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Zero = A04_01_zero.A04_01_zero;

namespace Example
{
    /// <summary>
    /// A04_01 (zero): eat the hanging cookies until the board shows 0, then trace the 0. The 0's
    /// numeral type is Draw; `ActivityPlay A04_01 None` (or Show) gives it that type instead.
    /// </summary>
    public static class A04_01Prefab
    {
        [Prefab("Activities/A04_01")]
        static GameObject A04_01(Host host)
        {
            var zero = Build.Activity<Zero>("A04_01", 5, out Transform game);
            var root = zero.gameObject;
            Build.SoundManager(root);
            var btnCookies = new List<Sprite>();
            var cookies = new List<Sprite>();
            for (int i = 1; i <= 3; i++)
            {
                btnCookies.Add(Build.Sprite("btn_cookie_" + i));
                cookies.Add(Build.Sprite("cookie_" + i));
            }
            zero.m_pBtnCookie = btnCookies;
            zero.m_pCookie = cookies;

            // Cookies hang on strings from the pole; LineRoot2 holds the knots on the pole.
            Build.Image("Background", game, 0, 0, Screen.width, Screen.height, "background");
            var lines = Build.UI("LineRoot", game, 0, 260, 0, 0);
            var knots = Build.UI("LineRoot2", game, 0, 260, 0, 0);
            for (int i = 1; i <= 7; i++)
            {
                var cookie = Build.UI("Cookie" + i, lines.transform);
                var line = Build.Image("Line", cookie.transform, 0, 0, 6, 300, "line");
                line.rectTransform.pivot = new Vector2(0.5f, 1);
                var image = Build.Image("Image", cookie.transform, 0, -300, 100, 100);
                image.sprite = btnCookies[0];
                image.gameObject.Add<Button>();
                Build.Image("Knot" + i, knots.transform, 0, 0, 20, 20, "knot");
            }
            foreach (var grid in new[] { lines.Add<MakeGrid>(), knots.Add<MakeGrid>() })
            {
                grid.m_bCenter = true;
                grid.m_fOffSet = 110;
                grid.Reposition();
            }
            Build.Image("pole", game, 0, 260, 1000, 24, "pole");

            var board = Build.Image("NumberBoard", game, 0, -180, 360, 360, "number_board");
            Build.Text("Text", board.transform, "", 0, 0, 100, 100).transform.localScale = Vector3.one * 5;

            var mathMon = Build.UI("MathMon", game, 0, 500, 300, 300).Add<SkeletonGraphic>();
            Build.Object("Bone", mathMon.transform, 0, 120);
            Build.UI("EatObject", game);

            // The 0 to trace, under Number_1 (m_iCurrentNum keeps the script's 1): two half circles of
            // radius 150 from its top, left side down, right side up; an anchor's child marks the
            // centre of the arc to the next anchor.
            var draw = Build.UI("DrawNumber", game, 0, -180, 300, 300);
            Build.Image("NonDotted", draw.transform, 0, 0, 300, 300, "number_0");
            Build.Image("FxImage", draw.transform, 0, 0, 300, 300, "number_0_fx");
            var number = Build.Object("Number_1", draw.transform);
            var stroke = Build.Object("Stroke", Build.Object("LineObject", number.transform).transform).transform;
            Build.Object("C", Build.Object("P0", stroke, 0, 150).transform, 0, -150);
            Build.Object("C", Build.Object("P1", stroke, 0, -150).transform, 0, 150);
            Build.Object("P2", stroke, 0, 150);
            var option = number.Add<NumberOption>();
            option.m_pNum = new List<eNumberType> { host.args.Length > 1 ? System.Enum.Parse<eNumberType>(host.args[1]) : eNumberType.Draw };
            option.m_objTarget = new List<GameObject> { Build.Prefab(() => Build.Image("Dot", null, 0, 0, 20, 20, "dot").gameObject) };
            option.m_fGap = new List<float> { 0.05f };
            Build.UI("ActionObject", draw.transform);

            var character = Build.Image("Char", draw.transform, 0, 150, 100, 100, "char").gameObject;
            character.Add<CharObject>().m_pA04_01_zero = zero;
            var pulse = character.Add<DOTweenAnimation>();
            pulse.animationType = DOTweenAnimationType.Scale;
            pulse.endValueFloat = 1.3f;
            pulse.duration = 0.5f;
            pulse.loops = -1;
            pulse.loopType = LoopType.Yoyo;
            return root;
        }
    }
}
