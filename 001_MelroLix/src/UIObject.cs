using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CS项目移到辅助项目
/// </summary>
public class UIObject : MonoBehaviour
{
    //监控的Text
    public Component target;
    [HideInInspector]
    public string targetName;

    //0代表自身的可连接类型
    public int[] conns;

    //所有运行到的可连接类型的子项放在这，在UI设计器中显示
    public List<connection> childConns;

    //存储运行到的嵌套类型
    public List<Nested> nesteds;

    /// <summary>
    /// 添加并自动创建UIObject的连接,(不建议使用该方法创建)
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="com"></param>
    public static T AddAndCreateConnection<T>(GameObject tra, UIObject uio = null) where T : Component
    {
        if (tra == null) return null;
        T com = tra.GetComponent<T>();
        //不存在组件则创建一个
        if (com == null)
        {
            com = tra.AddComponent<T>();
        }

        uio = uio == null ? (tra.GetComponent("UIObject") as UIObject) : uio;//存在的话，把原先添加的UIObject的相关也一起打包上去
        if (uio != null)
        {
            uio.CreateConnection(com);
        }
        return com;
    }

    /// <summary>
    /// 解析嵌套类型(嵌套类中是可Serializable的，可序列化)
    /// </summary>
    /// <param name="gt"></param>
    /// <param name="obj"></param>
    /// <param name="isArray"></param>
    private int[] parseNested(Type gt, object obj, bool isArray)
    {
        Type arrayType;
        object destArray;
        int len;
        if (isArray == false)//list
        {
            arrayType = typeof(List<>).MakeGenericType(new[] { gt });
            len = (int)arrayType.InvokeMember("Count", BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, null, obj, null);
            destArray = arrayType.InvokeMember("ToArray", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, obj, null);
        }
        else
        {
            destArray = obj;
        }
        arrayType = gt.MakeArrayType();
        len = (int)arrayType.InvokeMember("Length", BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, null, destArray, null);
        object[] objArray = new object[len];
        for (int i = 0; i < len; i++)
        {
            MethodInfo getVal = arrayType.GetMethod("GetValue", new[] { typeof(int) });
            object toObj = getVal.Invoke(destArray, new object[] { i });
            objArray.SetValue(toObj, i);
        }

        List<int> nestedIndexs = new List<int>();//一维数组
        for (int i = 0; i < len; i++)
        {
            Nested nested = new Nested();
            nested.nests = parseconn(objArray[i]);
            nesteds.Add(nested);
            int index = nesteds.IndexOf(nested);
            if (index >= 0)
            {
                nestedIndexs.Add(index);
            }
        }
        return nestedIndexs.ToArray();
    }

    /// <summary>
    /// 解析Component的各值
    /// </summary>
    /// <param name="com"></param>
    public void ParseConection(Component com)
    {
        targetName = com.GetType().Name;
        FieldInfo[] infos = com.GetType().GetFields();
        List<int> indexs = new List<int>();
        childConns = new List<connection>();
        nesteds = new List<Nested>();
        for (int i = 0; i < infos.Length; i++)
        {
            FieldInfo fInfo = infos[i];
            connection conn = new connection();
            conn.variableName = fInfo.Name;
            object value = fInfo.GetValue(com);
            if (value == null) continue;
            childConns.Add(conn);//此处保证了childConns为一维数组,conns为记录GameObject类型进行创建后的分类
            int index = childConns.IndexOf(conn);
            if (index >= 0)
            {
                indexs.Add(index);
            }
            Type vt = fInfo.FieldType;
            if (vt.IsArray)
            {
                int len = (int)vt.InvokeMember("Length", BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, null, value, null);
                if (len == 0) continue;
                MethodInfo getVal = vt.GetMethod("GetValue", new[] { typeof(int) });
                object element = getVal.Invoke(value, new object[] { 0 });
                if (element == null && len > 1)
                {//如果第一个空了，尝试第二个，优化错误率
                    element = getVal.Invoke(value, new object[] { 1 });
                }
                if (element == null) continue;
                Type elementType = element.GetType();
                if (elementType.IsSubclassOf(typeof(UnityEngine.Object)))
                {
                    conn.UObjs = ConverterArray(elementType, value);
                }
                else if (elementType.IsValueType || elementType.Equals(typeof(string)))
                {
                    conn.values = ConverterArray(elementType, value, true);
                }
                else if (elementType.IsSerializable)
                {
                    conn.NestedArray = parseNested(elementType, value, true);
                }
            }
            else if (vt.IsGenericType)
            {
                Type[] tpls = vt.GetGenericArguments();
                Type tp = tpls[0];
                if (tp == null) continue;
                if (tp.IsSubclassOf(typeof(UnityEngine.Object)))
                {
                    conn.UObjs = ConverterList(tp, value);
                }
                else if (tp.IsValueType || tp.Equals(typeof(string)))
                {
                    conn.values = ConverterList(tp, value, true);
                }
                else if (tp.IsSerializable)
                {
                    conn.NestedArray = parseNested(tp, value, false);
                }
            }
            else if (vt.IsSubclassOf(typeof(UnityEngine.Object)))
            {
                conn.UObj = (value as UnityEngine.Object);
            }
            else if (vt.IsValueType || vt.Equals(typeof(string)))
            {
                conn.value = ConverterToString(value);
            }
            else if (vt.IsSerializable)
            {
                conn.conns = parseconn(value);
            }
        }
        conns = indexs.ToArray();
    }

    protected int[] parseconn(object _obj)
    {
        FieldInfo[] infos = _obj.GetType().GetFields();
        List<int> indexs = new List<int>();
        for (int i = 0; i < infos.Length; i++)
        {
            FieldInfo fInfo = infos[i];
            connection conn = new connection();
            conn.variableName = fInfo.Name;
            object value = fInfo.GetValue(_obj);
            if (value == null) continue;
            childConns.Add(conn);//此处保证了childConns为一维数组,conns为记录GameObject类型进行创建后的分类
            int index = childConns.IndexOf(conn);
            if (index >= 0)
            {
                indexs.Add(index);
            }
            Type vt = fInfo.FieldType;
            if (vt.IsArray)
            {
                int len = (int)vt.InvokeMember("Length", BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, null, value, null);
                if (len == 0) continue;
                MethodInfo getVal = vt.GetMethod("GetValue", new[] { typeof(int) });
                object element = getVal.Invoke(value, new object[] { 0 });
                if (element == null && len > 1)
                {//如果第一个空了，尝试第二个，优化错误率
                    element = getVal.Invoke(value, new object[] { 1 });
                }
                if (element == null) continue;
                Type elementType = element.GetType();
                if (elementType.IsSubclassOf(typeof(UnityEngine.Object)))
                {
                    conn.UObjs = ConverterArray(elementType, value);
                }
                else if (elementType.IsValueType || elementType.Equals(typeof(string)))
                {
                    conn.values = ConverterArray(elementType, value, true);
                }
                else if (elementType.IsSerializable)
                {
                    conn.NestedArray = parseNested(elementType, value, true);
                }
            }
            else if (vt.IsGenericType)
            {
                Type[] tpls = vt.GetGenericArguments();
                Type tp = tpls[0];
                if (tp == null) continue;
                if (tp.IsSubclassOf(typeof(UnityEngine.Object)))
                {
                    conn.UObjs = ConverterList(tp, value);
                }
                else if (tp.IsValueType || tp.Equals(typeof(string)))
                {
                    conn.values = ConverterList(tp, value, true);
                }
                else if (tp.IsSerializable)
                {
                    conn.NestedArray = parseNested(tp, value, false);
                }
            }
            else if (vt.IsSubclassOf(typeof(UnityEngine.Object)))
            {
                conn.UObj = (value as UnityEngine.Object);
            }
            else if (vt.IsValueType || vt.Equals(typeof(string)))
            {
                conn.value = ConverterToString(value);
            }
            else if (vt.IsSerializable)
            {
                conn.conns = parseconn(value);
            }

        }
        return indexs.ToArray();
    }

    /// <summary>
    /// 静态转换成数组
    /// </summary>
    /// <param name="gt"></param>
    /// <param name="obj"></param>
    /// <returns></returns>
    private UnityEngine.Object[] ConverterArray(Type gt, object obj)
    {
        Type arrayType = gt.MakeArrayType();
        int len = (int)arrayType.InvokeMember("Length", BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, null, obj, null);
        UnityEngine.Object[] objArray = new UnityEngine.Object[len];
        for (int i = 0; i < len; i++)
        {
            MethodInfo getVal = arrayType.GetMethod("GetValue", new[] { typeof(int) });
            object toObj = getVal.Invoke(obj, new object[] { i });
            objArray.SetValue(toObj, i);
        }
        return objArray;
    }

    private string[] ConverterArray(Type gt, object obj, bool isValueType)
    {
        Type arrayType = gt.MakeArrayType();
        int len = (int)arrayType.InvokeMember("Length", BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, null, obj, null);
        string[] objArray = new string[len];
        for (int i = 0; i < len; i++)
        {
            MethodInfo getVal = arrayType.GetMethod("GetValue", new[] { typeof(int) });
            object toObj = getVal.Invoke(obj, new object[] { i });
            objArray.SetValue(ConverterToString(toObj), i);
        }
        return objArray;
    }

    /// <summary>
    /// Vectors and colours are written with every digit ("R"), in the same form as their ToString,
    /// which rounds (to 0.1 or 0.001); ConvereterToValueType reads both.
    /// </summary>
    private string ConverterToString(object value)
    {
        if (value is Vector2) return ((Vector2)value).ToString("R");
        if (value is Vector3) return ((Vector3)value).ToString("R");
        if (value is Vector4) return ((Vector4)value).ToString("R");
        if (value is Color) return ((Color)value).ToString("R");
        return Convert.ToString(value);
    }

    /// <summary>
    /// 动态转换成数组
    /// </summary>
    /// <returns></returns>
    private UnityEngine.Object[] ConverterList(Type gt, object obj)
    {
        //泛型枚举类型
        var arrayType = typeof(List<>).MakeGenericType(new[] { gt });
        object destArray = arrayType.InvokeMember("ToArray", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, obj, null);
        return ConverterArray(gt, destArray);
    }

    private string[] ConverterList(Type gt, object obj, bool isValueType)
    {
        //泛型枚举类型
        var arrayType = typeof(List<>).MakeGenericType(new[] { gt });
        object destArray = arrayType.InvokeMember("ToArray", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, obj, null);
        return ConverterArray(gt, destArray, true);
    }

    private object ConverterArray(Type gt, object[] objs)
    {
        Type arrayType = gt.MakeArrayType();
        object resObj = Activator.CreateInstance(arrayType, new object[] { objs.Length });
        for (int i = 0; i < objs.Length; i++)
        {
            MethodInfo setVal = arrayType.GetMethod("SetValue", new[] { typeof(object), typeof(int) });
            setVal.Invoke(resObj, new object[] { objs[i], i });
        }
        return resObj;
    }

    private object ConverterArray(Type gt, string[] objs)
    {
        Type arrayType = gt.MakeArrayType();
        object resObj = Activator.CreateInstance(arrayType, new object[] { objs.Length });
        for (int i = 0; i < objs.Length; i++)
        {
            MethodInfo setVal = arrayType.GetMethod("SetValue", new[] { typeof(object), typeof(int) });
            setVal.Invoke(resObj, new object[] { ConvereterToValueType(gt, objs[i]), i });
        }
        return resObj;
    }

    /// <summary>
    /// 动态转换成数组
    /// </summary>
    /// <param name="gt"></param>
    /// <param name="objs"></param>
    /// <returns></returns>
    private object ConverterList(Type gt, object[] objs)
    {
        //泛型枚举类型
        var arrayType = typeof(List<>).MakeGenericType(new[] { gt });
        object resObj = Activator.CreateInstance(arrayType);
        for (int i = 0; i < objs.Length; i++)
        {
            MethodInfo add = arrayType.GetMethod("Add");
            add.Invoke(resObj, new object[] { objs[i], });
        }
        return resObj;
    }

    private object ConverterList(Type gt, string[] objs)
    {
        //泛型枚举类型
        var arrayType = typeof(List<>).MakeGenericType(new[] { gt });
        object resObj = Activator.CreateInstance(arrayType);
        for (int i = 0; i < objs.Length; i++)
        {
            MethodInfo add = arrayType.GetMethod("Add");
            add.Invoke(resObj, new object[] { ConvereterToValueType(gt, objs[i]) });
        }
        return resObj;
    }

    private object ConvereterToValueType(Type t, string str)
    {
        if (t.Equals(typeof(float)))
        {
            return GetFloatFromString(str);
        }
        else if (t.Equals(typeof(int)))
        {
            return GetIntFromString(str);
        }
        else if (t.Equals(typeof(bool)))
        {
            return GetBoolFromString(str);
        }
        else if (t.Equals(typeof(double)))
        {
            return double.Parse(str);
        }
        else if (t.Equals(typeof(byte)))
        {
            return GetByteFromString(str);
        }
        else if (t.Equals(typeof(sbyte)))
        {
            return GetSByteFromString(str);
        }
        else if (t.Equals(typeof(char)))
        {
            return GetCharFromString(str);
        }
        else if (t.Equals(typeof(short)))
        {
            return GetShortFromString(str);
        }
        else if (t.Equals(typeof(long)))
        {
            return GetLongFromString(str);
        }
        else if (t.Equals(typeof(Vector2)))
        {
            str = str.Replace("(", string.Empty).Replace(")", string.Empty);
            string[] temp = str.Split(",".ToCharArray());
            return new Vector2(float.Parse(temp[0]), float.Parse(temp[1]));
        }
        else if (t.Equals(typeof(Vector3)))
        {
            str = str.Replace("(", string.Empty).Replace(")", string.Empty);
            string[] temp = str.Split(",".ToCharArray());
            return new Vector3(float.Parse(temp[0]), float.Parse(temp[1]), float.Parse(temp[2]));
        }
        else if (t.Equals(typeof(Vector4)))
        {
            str = str.Replace("(", string.Empty).Replace(")", string.Empty);
            string[] temp = str.Split(",".ToCharArray());
            return new Vector4(float.Parse(temp[0]), float.Parse(temp[1]), float.Parse(temp[2]), float.Parse(temp[3]));
        }
        else if (t.Equals(typeof(Color)))
        {
            string[] temp = str.Replace("RGBA(", string.Empty).Replace(")", string.Empty).Split(",".ToCharArray());
            return new Color(float.Parse(temp[0]), float.Parse(temp[1]), float.Parse(temp[2]), float.Parse(temp[3]));
        }
        else if (t.IsEnum)
        {
            return Enum.Parse(t, str);
        }
        return str;
    }

    private object CreateNestedConn(Type gt, int[] nestedIndexs, bool isArray)
    {
        //泛型枚举类型
        var arrayType = typeof(List<>).MakeGenericType(new[] { gt });
        object resObj = Activator.CreateInstance(arrayType);
        for (int i = 0; i < nestedIndexs.Length; i++)
        {
            Nested nest = nesteds[nestedIndexs[i]];
            if (nest == null) continue;
            object sObj = Activator.CreateInstance(gt);
            connection(sObj, nest.nests);
            arrayType.InvokeMember("Add", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, resObj, new object[] { sObj });
        }
        if (isArray)
        {
            object destArray = arrayType.InvokeMember("ToArray", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, resObj, null);
            arrayType.InvokeMember("Clear", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, resObj, null);
            resObj = null;
            return destArray;
        }
        return resObj;
    }
    /// <summary>
    /// 创建连接关系
    /// </summary>
    /// <param name="com"></param>
    public void CreateConnection(Component com)
    {
        for (int i = 0; i < conns.Length; i++)
        {
            connection conn = childConns[conns[i]];
            if (conn == null) continue;
            FieldInfo fInfo = com.GetType().GetField(conn.variableName);
            if (fInfo == null) continue;
            Type vt = fInfo.FieldType;
            if (vt.IsArray)
            {
                Type subType = vt.GetElementType();
                if (conn.UObjs != null && subType.IsSubclassOf(typeof(UnityEngine.Object)))
                {
                    fInfo.SetValue(com, ConverterArray(subType, conn.UObjs));
                }
                else if (conn.values != null && (subType.IsValueType || subType.Equals(typeof(string))))
                {
                    fInfo.SetValue(com, ConverterArray(subType, conn.values));
                }
                else if (conn.NestedArray != null && subType.IsSerializable)
                {
                    fInfo.SetValue(com, CreateNestedConn(subType, conn.NestedArray, true));
                }
            }
            else if (vt.IsGenericType)
            {
                Type[] tpls = vt.GetGenericArguments();
                Type subType = tpls[0];
                if (subType == null) continue;
                if (conn.UObjs != null && subType.IsSubclassOf(typeof(UnityEngine.Object)))
                {
                    fInfo.SetValue(com, ConverterList(subType, conn.UObjs));
                }
                else if (conn.values != null && (subType.IsValueType || subType.Equals(typeof(string))))
                {
                    fInfo.SetValue(com, ConverterList(subType, conn.values));
                }
                else if (conn.NestedArray != null && subType.IsSerializable)
                {
                    fInfo.SetValue(com, CreateNestedConn(subType, conn.NestedArray, false));
                }
            }
            else if (vt.IsSubclassOf(typeof(UnityEngine.Object)) && conn.UObj != null)
            {
                fInfo.SetValue(com, conn.UObj);
            }
            else if ((vt.IsValueType || vt.Equals(typeof(string))) && conn.value != null)
            {
                fInfo.SetValue(com, ConvereterToValueType(vt, conn.value));
            }
            else if (vt.IsSerializable && conn.conns != null)
            {
                object obj = Activator.CreateInstance(vt);
                fInfo.SetValue(com, obj);
                connection(obj, conn.conns);
            }
            else
            {
#if UNITY_EDITOR
                Debug.LogError(string.Format("{0} 在赋值给 {1} 中的 {2} 字段时出错，没有把连接的东西保存好。", com.gameObject.name, this.name, conn.variableName));
#endif
            }

        }
        UnityEngine.GameObject.Destroy(this);
    }

    protected void connection(object obj, int[] _conns)
    {
        for (int i = 0; i < _conns.Length; i++)
        {
            connection conn = childConns[_conns[i]];
            if (conn == null) continue;
            FieldInfo fInfo = obj.GetType().GetField(conn.variableName);
            if (fInfo == null) continue;
            Type vt = fInfo.FieldType;
            if (vt.IsArray)
            {
                Type subType = vt.GetElementType();
                if (conn.UObjs != null && subType.IsSubclassOf(typeof(UnityEngine.Object)))
                {
                    fInfo.SetValue(obj, ConverterArray(subType, conn.UObjs));
                }
                else if (conn.values != null && (subType.IsValueType || subType.Equals(typeof(string))))
                {
                    fInfo.SetValue(obj, ConverterArray(subType, conn.values));
                }
                else if (conn.NestedArray != null && subType.IsSerializable)
                {
                    fInfo.SetValue(obj, CreateNestedConn(subType, conn.NestedArray, true));
                }
            }
            else if (vt.IsGenericType)
            {
                Type[] tpls = vt.GetGenericArguments();
                Type subType = tpls[0];
                if (subType == null) continue;
                if (conn.UObjs != null && subType.IsSubclassOf(typeof(UnityEngine.Object)))
                {
                    fInfo.SetValue(obj, ConverterList(subType, conn.UObjs));
                }
                else if (conn.values != null && (subType.IsValueType || subType.Equals(typeof(string))))
                {
                    fInfo.SetValue(obj, ConverterList(subType, conn.values));
                }
                else if (conn.NestedArray != null && subType.IsSerializable)
                {
                    fInfo.SetValue(obj, CreateNestedConn(subType, conn.NestedArray, false));
                }
            }
            else if (vt.IsSubclassOf(typeof(UnityEngine.Object)) && conn.UObj != null)
            {
                fInfo.SetValue(obj, conn.UObj);
            }
            else if ((vt.IsValueType || vt.Equals(typeof(string))) && conn.value != null)
            {
                fInfo.SetValue(obj, ConvereterToValueType(vt, conn.value));
            }
            else if (vt.IsSerializable && conn.conns != null)
            {
                object subConObj = Activator.CreateInstance(vt);
                fInfo.SetValue(obj, subConObj);
                connection(subConObj, conn.conns);
            }
            else
            {
#if UNITY_EDITOR
                Debug.LogError(string.Format("{0} 字段类型不支持，创建NGUI UI的时候会导致不可控", vt));
#endif
            }
        }
    }

    /// <summary>
    /// 获取byte 0 ~ 255
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static byte GetByteFromString(string str)
    {
        byte value = 0;
        if (byte.TryParse(str, out value))
        {
            return value;
        }
        return 0;
    }

    /// <summary>
    /// 获取sbyte -128 ~ 127
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static sbyte GetSByteFromString(string str)
    {
        sbyte value = 0;
        if (sbyte.TryParse(str, out value))
        {
            return value;
        }
        return 0;
    }

    /// <summary>
    /// 获取int 的有效值
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static int GetIntFromString(string str)
    {
        int value = 0;
        if (int.TryParse(str, out value))
        {
            return value;
        }
        return -1;
    }

    /// <summary>
    /// 获取float的有效值
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static float GetFloatFromString(string str)
    {
        float value = 0;
        if (float.TryParse(str, out value))
        {
            return value;
        }
        return -1;
    }

    /// <summary>
    /// 获取double的有效值
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static double GetDoubleFromString(string str)
    {
        double value = 0;
        if (double.TryParse(str, out value))
        {
            return value;
        }
        return -1;
    }

    public static bool GetBoolFromString(string str)
    {
        bool value = false;
        if (bool.TryParse(str, out value))
        {
            return value;
        }
        return false;
    }

    public static char GetCharFromString(string str)
    {
        char value ='\0';
        if (char.TryParse(str, out value))
        {
            return value;
        }
        return '\0';
    }

    public static short GetShortFromString(string str)
    {
        short value = 0;
        if (short.TryParse(str, out value))
        {
            return value;
        }
        return -1;
    }

    public static long GetLongFromString(string str)
    {
        long value = 0;
        if (long.TryParse(str, out value))
        {
            return value;
        }
        return -1;
    }
}

/// <summary>
/// 连接关系，该类受到序列化限制(fileID值为0的，可运行时创建)
/// </summary>
[Serializable]
public class connection
{
    public string variableName;
    public UnityEngine.Object UObj;
    public UnityEngine.Object[] UObjs;
    public string value;
    public string[] values;
    public int[] conns;
    public int[] NestedArray;//存储非[Serializable]类型的
}

/// <summary>
/// 嵌套的数据，内嵌套的数据结构中的fileID值为0时支持创建(如果能知道使用[Serializable]创建则支持，可嵌套，只是使用的类型不一样)
/// </summary>
[Serializable]
public class Nested
{
    public int[] nests;
}
