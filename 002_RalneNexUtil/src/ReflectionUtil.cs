/*
 * Reflection helpers that find direct subclasses across loaded assemblies, read and write instance
 * members by name at any access level, copy properties between objects, read a marshalled value
 * from a stream through unmanaged memory, and raise every CanExecuteChanged handler on an object's
 * command properties. Each helper stands alone, except two pairings: GetValyType uses
 * BytesToIntPtr to stage the bytes, and CallCanExecuteEvent hands the commands it collects to
 * ExecRaiseEvent.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Input;

namespace RalneNex.Util;

/// <summary>
/// コードを利用する、クラスのリフレクションユーティリティです。
/// </summary>
public static class ReflectionUtil
{
    /// <summary>
    /// 型引数からクラスをリストを返します。
    /// </summary>
    public static List<Type> GetClasses<T>()
    {
        List<Type> list = new List<Type>();
        // Scans only the assemblies loaded in the current domain at call time, so classes in
        // assemblies not yet loaded are not found.
        foreach (var item in AppDomain.CurrentDomain.GetAssemblies())
        {
            foreach (var t in item.GetTypes())
            {
                if (t.BaseType == null)
                {
                    continue;
                }

                // Only the direct base type is compared. For C : B : A, GetClasses<A>() returns B
                // but not C, and a class that merely implements an interface T is never matched.
                if (t.BaseType.Equals(typeof(T)))
                {
                    list.Add(t);
                }
            }
        }

        return list;
    }

    /// <summary>
    /// オブジェクトのプロパティを取得する
    /// </summary>
    /// <param name="obj">取得対象のオブジェクト</param>
    /// <param name="name">プロパティの名前</param>
    public static T? GetProperty<T>(object obj, string name)
    {
        // Searches the runtime type with public and non-public instance flags. A name that matches
        // nothing makes the null-forgiving call throw NullReferenceException, and a value that
        // isn't a T throws InvalidCastException.
        return (T?)obj.GetType().GetProperty(name,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)!.GetValue(obj);
    }

    /// <summary>
    /// オブジェクトのプロパティを取得する
    /// </summary>
    /// <param name="obj">取得対象のオブジェクト</param>
    /// <param name="name">プロパティの名前</param>
    public static object? GetProperty(object obj, string name)
    {
        return GetProperty<object>(obj, name);
    }

    /// <summary>
    /// オブジェクトのフィールドを取得する
    /// </summary>
    /// <param name="obj">取得対象のオブジェクト</param>
    /// <param name="name">フィールド名</param>
    public static T? GetField<T>(object obj, string name)
    {
        // Works like GetProperty<T> but for fields. Static fields are not found because only
        // Instance is requested.
        return (T?)obj.GetType().GetField(name,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)!.GetValue(obj);
    }

    /// <summary>
    /// オブジェクトのフィールドを取得する
    /// </summary>
    /// <param name="obj">取得対象のオブジェクト</param>
    /// <param name="name">フィールド名</param>
    public static object? GetField(object obj, string name)
    {
        return GetField<object>(obj, name);
    }

    /// <summary>
    /// クラスのStaticフィールドを取得する
    /// </summary>
    /// <param name="type">フィールドを持つクラスの型</param>
    /// <param name="name">取得するフィールドの名前</param>
    public static ReturnT GetStaticField<ReturnT>(Type type, string name)
    {
        // GetValue(null) is used because the field is static. A null field value gives null for a
        // reference ReturnT and throws when ReturnT is a value type.
        return (ReturnT)type.GetField(name,
            BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)!.GetValue(null)!;
    }

    /// <summary>
    /// オブジェクトのプロパティをセットする
    /// </summary>
    /// <param name="obj">セット対象のオブジェクト</param>
    /// <param name="name">プロパティ名</param>
    /// <param name="value">セットする値</param>
    public static void SetProperty(object obj, string name, object value)
    {
        // value must be assignable to the property's type, or SetValue throws ArgumentException.
        obj.GetType().GetProperty(name,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)!.SetValue(obj, value);
    }

    /// <summary>
    /// オブジェクトのプロパティをセットする
    /// </summary>
    /// <param name="obj">セット対象のオブジェクト</param>
    /// <param name="name">プロパティ名</param>
    /// <param name="value">セットする値</param>
    public static void SetProperty<ObjT>(object obj, string name, object value)
    {
        // Searches ObjT instead of obj's runtime type, which can reach a private property declared
        // on base class ObjT; a lookup on a derived runtime type doesn't return a base class's
        // private members.
        Type type = typeof(ObjT);
        type.GetProperty(name,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)!.SetValue(obj, value);
    }

    /// <summary>
    /// 指定されたインターフェースで規定されたプロパティをコピーする
    /// </summary>
    /// <typeparam name="InterfaceT">プロパティを規定したインターフェースの型</typeparam>
    /// <param name="source">コピー元</param>
    /// <param name="target">コピー先</param>
    public static void CopyProperty<InterfaceT>(InterfaceT source, InterfaceT target)
    {
        // Lists only properties declared on InterfaceT itself, so when it is an interface,
        // properties of the interfaces it extends are not copied.
        foreach (var item in typeof(InterfaceT).GetProperties())
        {
            if (item.CanRead && item.CanWrite)
            {
                // The value read from source is assigned as is, so reference-type values end up
                // shared by both objects.
                item.SetValue(target, item.GetValue(source));
            }
        }
    }

    /// <summary>
    /// 指定されたプロパティをコピーする
    /// </summary>
    /// <param name="source">コピー元</param>
    /// <param name="target">コピー先</param>
    public static void CopyProperty(object source, object target)
    {
        Type sourceType = source.GetType();
        Type targetType = target.GetType();
        // Source properties are matched by name against target's public properties only; a
        // matching name with a different type makes SetValue throw.
        foreach (var item in sourceType.GetProperties())
        {
            if (item.CanRead && item.CanWrite)
            {
                if (targetType.GetProperty(item.Name) != null)
                {
                    object? value = item.GetValue(source);
                    targetType.GetProperty(item.Name)!.SetValue(target, value);
                }
            }
        }
    }

    /// <summary>
    /// ストリームから値型のデータを読み込む
    /// </summary>
    /// <param name="stm">読み込み元のストリーム</param>
    public static T GetValyType<T>(Stream stm)
    {
        // The buffer size is the marshalled size, so a 4-byte int reads exactly 4 bytes; reading
        // goes on until the buffer is full, and a stream that ends first throws EndOfStreamException.
        byte[] buffer = new byte[Marshal.SizeOf<T>()];
        stm.ReadExactly(buffer, 0, buffer.Length);
        // The bytes are staged in unmanaged memory because PtrToStructure reads from a pointer;
        // the layout and byte order are those of the marshalled type on this machine.
        IntPtr ptr = BytesToIntPtr(buffer);
        try
        {
            return Marshal.PtrToStructure<T>(ptr)!;
        }
        finally
        {
            // Runs even when PtrToStructure throws, so the staged block is always released.
            Marshal.FreeHGlobal(ptr);
        }
    }

    /// <summary>
    /// バイト配列をアンマネージメモリにコピーしてポインタを返す
    /// </summary>
    /// <param name="bytes">コピーするバイト配列</param>
    static IntPtr BytesToIntPtr(byte[] bytes)
    {
        // The caller owns the returned block and must free it with Marshal.FreeHGlobal.
        IntPtr ptr = Marshal.AllocHGlobal(bytes.Length);
        Marshal.Copy(bytes, 0, ptr, bytes.Length);
        return ptr;
    }

    /// <summary>
    /// インスタンスが持つコマンドのCanExecuteChangedイベントを発生させる
    /// </summary>
    /// <param name="instance">コマンドを持つインスタンス</param>
    public static void CallCanExecuteEvent(object instance)
    {
        List<ICommand> commands = new List<ICommand>();
        // GetProperties without flags lists public properties, and every getter is invoked here,
        // so getters with side effects run.
        foreach (var item in instance.GetType().GetProperties())
        {
            ICommand? command = item.GetValue(instance) as ICommand;
            if (command != null)
            {
                commands.Add(command);
            }
        }

        ExecRaiseEvent(instance, commands);
    }

    /// <summary>
    /// コマンドが持つイベントハンドラーを呼び出す
    /// </summary>
    /// <param name="instance">イベントの送信元</param>
    /// <param name="iCommands">対象のコマンド</param>
    static void ExecRaiseEvent(object instance, List<ICommand> iCommands)
    {
        foreach (var command in iCommands)
        {
            Type commandType = command.GetType();
            object? handler = null;
            // Takes the first non-public instance field typed exactly EventHandler on the
            // command's concrete type as the event's backing delegate. A command that stores its
            // handlers any other way is skipped without error.
            foreach (var field in commandType.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (typeof(EventHandler).Equals(field.FieldType))
                {
                    handler = field.GetValue(command);
                    break;
                }
            }

            if (handler != null)
            {
                EventArgs args = new EventArgs();
                // Each subscriber is invoked separately, with the owning instance, not the
                // command, as sender, and with one EventArgs shared by all of them.
                foreach (var d in ((Delegate)handler).GetInvocationList())
                {
                    d.Method.Invoke(d.Target, new object[] { instance, args });
                }
            }
        }
    }
}
