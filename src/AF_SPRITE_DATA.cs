using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 바이너리 빌드된 제네시스 모듈 데이터 (이미지, 모듈, 애니메이션)
/// </summary>
[Serializable]
public class AF_SPRITE_DATA
{
    /// <summary>
    /// 레이어 MODULE_INDEX / 10000 의 종류
    /// </summary>
    public enum E_MODULE
    {
        NONE = 0,
        MODULE = 1,
        EVENT = 2,
        SLOT = 3,
    }

    /// <summary>
    /// 이미지 안의 한 조각 (픽셀 좌표, y 는 아래로)
    /// </summary>
    [Serializable]
    public class MODULE
    {
        public float L;
        public float T;
        public float R;
        public float B;
        public float CX;
        public float CY;
    }

    /// <summary>
    /// 한 레이어의 키 프레임
    /// </summary>
    [Serializable]
    public class TICK
    {
        public int FRAME;
        public bool LINKNEXT;
        public Vector2 POS;
        public Vector2 SCALE = new Vector2(1, 1);
        public float ROT;
        public bool FLIP_X;
        public bool FLIP_Y;
        public Vector2 LT;
        public Vector2 RT;
        public Vector2 LB;
        public Vector2 RB;
        public Color32 COLOR = new Color32(0xff, 0xff, 0xff, 0xff);
        public int TagFRAME;
        [NonSerialized]
        public bool isEmpty = true;

        public void SetInit()
        {
            isEmpty = true;
        }

        /// <summary>
        /// _from 과 _to 사이의 _frame 위치 값으로 채운다.
        /// </summary>
        public void MiddleTick(TICK _from, TICK _to, float _frame)
        {
            float _rate = (_to.FRAME == _from.FRAME) ? 0f : (_frame - _from.FRAME) / (_to.FRAME - _from.FRAME);

            FRAME = _from.FRAME;
            LINKNEXT = _from.LINKNEXT;
            POS = Lerp(_from.POS, _to.POS, _rate);
            SCALE = Lerp(_from.SCALE, _to.SCALE, _rate);
            ROT = _from.ROT + (_to.ROT - _from.ROT) * _rate;
            FLIP_X = _from.FLIP_X;
            FLIP_Y = _from.FLIP_Y;
            LT = Lerp(_from.LT, _to.LT, _rate);
            RT = Lerp(_from.RT, _to.RT, _rate);
            LB = Lerp(_from.LB, _to.LB, _rate);
            RB = Lerp(_from.RB, _to.RB, _rate);
            COLOR = new Color32(Lerp(_from.COLOR.r, _to.COLOR.r, _rate), Lerp(_from.COLOR.g, _to.COLOR.g, _rate),
                Lerp(_from.COLOR.b, _to.COLOR.b, _rate), Lerp(_from.COLOR.a, _to.COLOR.a, _rate));
            TagFRAME = _from.TagFRAME;
            isEmpty = false;
        }

        private static Vector2 Lerp(Vector2 _a, Vector2 _b, float _rate)
        {
            return new Vector2(_a.x + (_b.x - _a.x) * _rate, _a.y + (_b.y - _a.y) * _rate);
        }

        private static byte Lerp(byte _a, byte _b, float _rate)
        {
            return (byte)(_a + (_b - _a) * _rate);
        }
    }

    /// <summary>
    /// 모듈 하나를 시간에 따라 움직이는 레이어
    /// </summary>
    [Serializable]
    public class LAYER
    {
        /// <summary>
        /// 종류(E_MODULE) * 10000 + 모듈 번호
        /// </summary>
        public int MODULE_INDEX;
        public TICK[] TICK_ARRAY;
        public bool IS_TWIST;
    }

    [Serializable]
    public class ANIMATION
    {
        public int ID;
        /// <summary>
        /// 애니메이션 이름
        /// </summary>
        public string DESC;
        public int FPS;
        public int MAX_FRAME;
        public bool IS_FRAME_ANI;
        public LAYER[] LAYER_ARRAY;
    }

    /// <summary>
    /// 같은 폴더의 이미지 파일 이름
    /// </summary>
    public string img_Name;
    public float img_Width;
    public float img_Height;

    /// <summary>
    /// 모듈 번호(MODULE_INDEX) → 모듈 : 프레임 교체 모듈은 기준 모듈 바로 뒤 순서로 들어있다.
    /// </summary>
    public Dictionary<int, MODULE> module_list = new Dictionary<int, MODULE>();
    public Dictionary<int, ANIMATION> animations_id = new Dictionary<int, ANIMATION>();
    public Dictionary<string, ANIMATION> animations_name = new Dictionary<string, ANIMATION>();
    public Dictionary<string, string> script_name = new Dictionary<string, string>();
}
