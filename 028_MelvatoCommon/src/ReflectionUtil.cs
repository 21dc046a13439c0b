/*
 * Loads assemblies by module name into a shared cache and uses reflection to find types, create
 * instances, read and write fields and properties, and invoke methods. It also provides a remoting
 * proxy that logs method calls. GetAssembly is the one loader: it keys loadedAssemblyDic by the
 * upper-cased module name and tries the install directory or the given path first according to
 * IsPriorityInstallPath, so a module loaded through any method is later searched by
 * GetType(string). Failures are mostly logged through NcLogger and reported through
 * BugException.ThrowBugException, often followed by a null return. MethodLoggerAttribute wraps
 * each new instance of the class it marks in a MethodLoggerProxy, which forwards calls to the real
 * object and writes their inputs, outputs and timing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;


namespace Melvato.Common {

	#region -- ReflectionUtil class
	/// <summary>
	/// Reflection ユーティリティー
	/// </summary>
	public static class ReflectionUtil {

		/// <summary>
		/// ロード済みのアセンブリ名をキー・アセンブリを保持するディクショナリ
		/// </summary>
		private static Dictionary<string, Assembly> loadedAssemblyDic = new Dictionary<string, Assembly>();

		/// <summary>
		/// 静的コンストラクタ
		/// </summary>
		static ReflectionUtil() {
			// The install directory comes first by default; set IsPriorityInstallPath to false
			// before a module is first loaded to try the given path first. It only matters for
			// modules not yet cached, since GetAssembly returns a cached assembly whatever the
			// flag says.
			IsPriorityInstallPath = true;
		}

		/// <summary>
		/// Assembly.LoadするときにInstallPathにあるモジュールを優先するときはtrueにする。
		/// </summary>
		/// <remarks>例：InstallPathと実行UserPathに同じ名前のモジュールが存在したとき</remarks>
		public static bool IsPriorityInstallPath { get; set; }

		/// <summary>
		/// モジュール名、クラス名を引数にリフレクションでインスタンスを生成する。
		/// </summary>
		/// <param name="moduleName">モジュール名</param>
		/// <param name="className">クラス名</param>
		/// <returns>クラスのインスタンス</returns>
		public static object CreateInstance(string moduleName, string className)
		{
			// The current method is passed to the logger and to BugException so that their
			// messages name where they came from.
			MethodBase met = MethodBase.GetCurrentMethod();

			//モジュール名から、アセンブリを取得する。
			Assembly asm = null;
			// GetAssembly returns null instead of throwing when the module cannot be loaded, which
			// is why the result is null-checked here.
			asm = GetAssembly(moduleName);
			if (asm != null) {
				NcLogger.Debug(met, "[ReflectionUtil] CreateInstance()：モジュール名({0})のアセンブリを取得", moduleName);
			} else {
				// If ThrowBugException returns, the caller receives null.
				BugException.ThrowBugException(met, "[ReflectionUtil] CreateInstance()：ロードできないモジュール名(" + moduleName + ")が指定されました。");
				return null;
			}

			//クラス名から、クラスを作成する。
			Type cla = null;
			try {
				// Assembly.GetType with one argument is case-sensitive and returns null for an
				// unknown name, so a null result then makes Activator.CreateInstance throw, and an
				// unknown class name is reported by the second catch.
				cla = asm.GetType(className);
			} catch (Exception e) {
				NcLogger.Error(met, "[ReflectionUtil] CreateInstance()：モジュール名({0})からクラス({1})の取得失敗：{2}",
								moduleName, className, e.Message);
				NcLogger.WriteException(e);
				BugException.ThrowBugException(met, "[ReflectionUtil] CreateInstance()：モジュール名()ロードできないクラス名(" + className + ")が指定されました。");
				return null;
			}

			//作成したクラスを、インスタンス化する。
			object cl = null;
			try {
				// Activator.CreateInstance(Type) needs a parameterless constructor; an abstract
				// class, an interface or a constructor that throws all land in the catch below.
				cl = Activator.CreateInstance(cla);
			} catch (Exception e) {
				NcLogger.Error(met, "[ReflectionUtil] CreateInstance()：クラス({0})のインスタンス化に失敗：{1}",
								className, e.Message);
				NcLogger.WriteException(e);
				BugException.ThrowBugException(met, "[ReflectionUtil] CreateInstance()：インスタンス化できません。(" + moduleName + "," + className + ")");
				return null;
			}
	
			return cl;
		}

		/// <summary>
		/// モジュール名、クラス名を引数にリフレクションでインスタンスを生成する。
		/// </summary>
		/// <param name="moduleName">モジュール名</param>
		/// <param name="baseClassType">クラス名</param>
		/// <returns>クラスのインスタンス</returns>
		public static object CreateInstance(string moduleName,  Type baseClassType)
		{
			MethodBase met = MethodBase.GetCurrentMethod();

			object cl = null;

			// Only direct subclasses match, because BaseType is compared by equality: with C : B :
			// A and baseClassType A, only B can be chosen. The first match in the order GetTypes
			// returns wins, and null is returned when nothing matches.
			Type[] types = GetAssembly(moduleName).GetTypes();
			foreach(Type type in types) {
				if((type.IsClass) && ( type.IsPublic) && ((!type.IsAbstract)) && (type.BaseType == baseClassType) ) {
					// Uses the parameterless overload, so a chosen type that cannot be constructed
					// goes through the failure path of CreateInstance(Type).
					cl = CreateInstance( type );
					break;
				}
			}
			return cl;
		}

		/// <summary>
		/// モジュール名、クラス名を引数にリフレクションでインスタンスを生成する。
		/// </summary>
		/// <param name="moduleName">モジュール名</param>
		/// <param name="baseClassType">基底クラスの型</param>
		/// <param name="args">引数リスト</param>
		/// <returns>クラスのインスタンス</returns>
		public static object CreateInstance(string moduleName, Type baseClassType, params object[] args)
		{
			MethodBase met = MethodBase.GetCurrentMethod();

			object cl = null;

			// Same selection rule as the overload without args; only the construction step
			// differs.
			Type[] types = GetAssembly(moduleName).GetTypes();
			foreach (Type type in types) {
				if ((type.IsClass) && (type.IsPublic) && ((!type.IsAbstract)) && (type.BaseType == baseClassType)) {
					// Because args is an object array, overload resolution picks
					// CreateInstance(Type, params object[]), and Activator matches a constructor
					// against the runtime types of args.
					cl = CreateInstance(type, args);
					break;
				}
			}
			return cl;
		}

		/// <summary>
		/// モジュール名、クラス名を引数にリフレクションでインスタンスを生成する。
		/// </summary>
		/// <param name="moduleName">モジュール名</param>
		/// <param name="className">クラス名</param>
		/// <param name="args">引数リスト</param>
		/// <returns>クラスのインスタンス</returns>
		public static object CreateInstance(string moduleName, string className, params object[] args)
		{
			// Null or empty names are rejected before the assembly cache is touched.
			if(string.IsNullOrEmpty(moduleName) || string.IsNullOrEmpty(className)) {
				throw new ArgumentNullException();
			}

			Assembly asm = GetAssembly(moduleName);
			if(asm == null) {
				throw new ArgumentException();
			}


			// The true argument makes the class name match case-insensitively, and
			// Assembly.CreateInstance returns null when no type has that name, so a null result
			// reaches the caller without any log entry.
			return asm.CreateInstance(className, true,
				BindingFlags.CreateInstance, null, args, null, null);
		}
		
		/// <summary>
		/// モジュール内のある基底クラスを継承したクラスの
		/// 全リストを取得する
		/// </summary>
		/// <param name="moduleName">モジュール名</param>
		/// <param name="baseClassType">基底クラスの型</param>
		/// <returns>全クラスリスト</returns>
		public static List<Type> GetTypeList(string moduleName, Type baseClassType)
		{
			MethodBase met = MethodBase.GetCurrentMethod();

			object cl = null;
			List<Type> retList = new List<Type>();

			// Uses the same direct-subclass filter as CreateInstance(moduleName, baseClassType),
			// but it collects every match instead of stopping at the first.
			Type[] types = GetAssembly(moduleName).GetTypes();
			foreach(Type type in types) {
				if((type.IsClass) && (type.IsPublic) && ((!type.IsAbstract)) && (type.BaseType == baseClassType)) {
					// Each match is instantiated and its runtime type recorded, so every listed
					// type has been constructed once through its parameterless constructor. A type
					// that cannot be constructed goes through the failure path of
					// CreateInstance(Type).
					cl = CreateInstance( type );
					retList.Add(cl.GetType());
				}
			}
			return retList;
		}

		/// <summary>
		/// 型を引数にリフレクションでインスタンスを生成する。
		/// </summary>
		/// <param name="classType">インスタンス化したい型</param>
		/// <returns>クラスのインスタンス</returns>
		public static object CreateInstance(Type classType)
		{
			MethodBase met = MethodBase.GetCurrentMethod();
	
			object cl = null;
			try {
				cl = Activator.CreateInstance(classType);
			} catch (Exception e) {
				NcLogger.WriteException(e);
				BugException.ThrowBugException(met, "[ReflectionUtil] NewInstance()：" + classType.Name + "クラスはインスタンス化できません。(詳細：" + e.Message + ")");
				return null;
			}
			return cl;
		}


		/// <summary>
		/// 型を引数にリフレクションでインスタンスを生成する。
		/// </summary>
		/// <param name="classType">インスタンス化したい型</param>
		/// <param name="args">コンストラクタへの引数</param>
		/// <returns>クラスのインスタンス</returns>
		public static object CreateInstance(Type classType, params object[] args)
		{
			MethodBase met = MethodBase.GetCurrentMethod();

			object cl = null;
			try {
				// Activator picks the constructor whose parameters fit the runtime types of args;
				// an empty args array selects the parameterless constructor.
				cl = Activator.CreateInstance(classType, args);
			} catch (Exception e) {
				NcLogger.WriteException(e);
				BugException.ThrowBugException(met, "[ReflectionUtil] NewInstance()：" + classType.Name + "クラスはインスタンス化できません。(詳細：" + e.Message + ")");
				return null;
			}
			return cl;
		}

		/// <summary>
		/// クラス名を引数にリフレクションでインスタンスを生成する。
		/// </summary>
		/// <param name="className">クラス名</param>
		/// <returns>クラスのインスタンス</returns>
		public static object CreateInstance(string className)
		{
			MethodBase met = MethodBase.GetCurrentMethod();

			//クラス名から、クラスを作成する。
			Type classType = null;
			object cl = null;
			try {
				// Resolution goes through GetType(string), which also searches assemblies beyond
				// the cached modules and reports an unknown name itself.
				classType = ReflectionUtil.GetType(className);
			} catch (Exception e) {
				NcLogger.WriteException(e);
				BugException.ThrowBugException(met, "[ReflectionUtil] NewInstance()：" + className + "クラスはロードできません。(詳細：" + e.Message + ")");
				return null;
			}
			//作成したクラスを、インスタンス化する。
			try {
				cl = Activator.CreateInstance(classType);
			} catch (Exception e) {
				NcLogger.WriteException(e);
				BugException.ThrowBugException(met, "[ReflectionUtil] NewInstance()：" + className + "クラスはインスタンス化できません。(詳細：" + e.Message + ")");
				return null;
			}
			return cl;
		}

		/// <summary>
		/// リフレクションでタイプを取得する。
		/// ロード済みアセンブリのうち typeName を探索する。
		/// </summary>
		/// <param name="typeName">タイプ名</param>
		/// <returns>指定されたタイプ名に対応するタイプ</returns>
		public static Type GetType(string typeName)
		{
			MethodBase met = MethodBase.GetCurrentMethod();


			// Debug output is produced only when both the system debug mode and the logger's debug
			// level are on.
			if(NcManager.IsSystemDebugMode && NcLogger.ValidDebug()){
				NcLogger.NcDebug(met, "[ReflectionUtil] GetType({0})...", typeName);
			}
			Type type = null;
	
			try {	
				// The search runs in three passes. Type.GetType goes first and handles
				// assembly-qualified names and types in the calling assembly or the core library.
				// The modules cached by GetAssembly come next, then every assembly loaded in the
				// current AppDomain. The first hit wins, so a name present in several assemblies
				// resolves to the earliest one in this order.
				Type t = Type.GetType(typeName, false);
				if( t != null) {
					return t;
				}
				//アセンブリの探索
				foreach(Assembly assem in loadedAssemblyDic.Values) {
					type = assem.GetType(typeName, false);
					if(type != null) {
						return type;
					}
				}
				//アセンブリの探索：ロードされているアセンブリからの探索
				AppDomain appDomain = AppDomain.CurrentDomain;
				// This pass also covers assemblies loaded by means other than GetAssembly, and it
				// searches the cached ones again.
				Assembly[] asssemblies = appDomain.GetAssemblies();
				foreach(Assembly assem in asssemblies) {
					if(NcLogger.ValidDebug() && NcManager.IsSystemDebugMode) {
						NcLogger.NcDebug(met, "[ReflectionUtil] GetType({0}): アセンブリの探索: {1}, {2}, {3}",
							typeName, 
							assem, 
							assem.EscapedCodeBase, 
							assem.ReflectionOnly);
					}
					type = assem.GetType(typeName, false);
					if(type != null) {
						return type;
					}
				}
			} finally {
				// Runs on every exit. It logs the found type only when a cached or AppDomain
				// assembly supplied it, because a hit from Type.GetType returns t and leaves type
				// null.
				if(type != null && NcManager.IsSystemDebugMode && NcLogger.ValidDebug()) {
					NcLogger.NcDebug(met, "[ReflectionUtil] GetType({0}) Found: {1}, {2}",
						typeName, 
						type.Module, 
						type.Assembly.ToString());
				}
			}
			// Reached only when no pass found the name; if ThrowBugException returns, the caller
			// gets null.
			BugException.ThrowBugException(met, "[ReflectionUtil] GetType(" + typeName + ")：存在しないクラス名を探索しようとしている。");
			return null;
		}

		/// <summary>
		/// モジュール名とクラス名からタイプを取得する。
		/// </summary>
		/// <param name="moduleName">モジュール名</param>
		/// <param name="className">クラス名</param>
		/// <returns>クラスタイプ</returns>
		public static Type GetType(string moduleName, string className)
		{
			MethodBase met = MethodBase.GetCurrentMethod();
			Assembly asm = null;
			Type type = null;

			//アセンブリ(モジュール)の読み込み
			try {
				// A null assembly here makes asm.GetType below throw, and that is reported through
				// the second catch.
				asm = GetAssembly(moduleName);
			} catch (Exception e) {
				NcLogger.TraceException(e);
				BugException.ThrowBugException(met, "[ReflectionUtil] GetType(" + moduleName + ")：存在しないモジュール名を探索しようとしている。");
			}

			//クラスの作成
			try {
				// A case-sensitive lookup limited to this one module, unlike GetType(string). An
				// unknown name yields null rather than an exception, hence the explicit null check
				// that follows.
				type = asm.GetType(className);
			} catch (Exception e) {
				NcLogger.WriteException(e);
				BugException.ThrowBugException(met, "[ReflectionUtil] GetType(" + className + ")：存在しないクラス名を探索しようとしている。");
			}

			if (type == null) {
				BugException.ThrowBugException(met, "[ReflectionUtil] GetType(" + className + ")：存在しないクラス名を探索しようとしている。");
			}
			return type;
		}

		/// <summary>
		/// モジュールを読み込んで、アセンブリにロードする。
		/// </summary>
		/// <param name="moduleName">モジュール名</param>
		public static void LoadModule(string moduleName) 
		{
			MethodBase met = MethodBase.GetCurrentMethod();
			Assembly asm = null;

			//アセンブリ(モジュール)の読み込み
			try {
				// Loading only fills the shared cache so that later GetType(string) calls can find
				// this module's types; the assembly itself is not returned.
				asm = GetAssembly(moduleName);
			} catch (Exception e) {
				NcLogger.TraceException(e);
				BugException.ThrowBugException(met, "[ReflectionUtil] LoadModule(" + moduleName + ")：存在しないモジュール名を探索しようとしている。");
			}
		}

		/// <summary>
		/// モジュール名よりアセンブリを返す。無い場合はLoadして返す
		/// </summary>
		/// <param name="moduleName">モジュール名</param>
		/// <returns>アセンブリ</returns>
		private static Assembly GetAssembly(string moduleName) {
			MethodBase met = MethodBase.GetCurrentMethod();

			Assembly asm = null;
			try {
				// Keys are upper-cased, so module names that differ only in case share one entry:
				// Foo.dll and FOO.DLL both map to FOO.DLL and are loaded once.
				if (loadedAssemblyDic.ContainsKey(moduleName.ToUpper()) ) {
					asm = loadedAssemblyDic[moduleName.ToUpper()];
				} else {
				//アセンブリ(モジュール)の読み込み
					if(IsPriorityInstallPath){	//"InstallPath" 優先
						//モジュール名から、戻り値を取得する。
						try {
							asm = Assembly.LoadFrom(Melvato.Util.FileUtil.JoinPathName(NcEnvironment.InstallDirectoryPathName, moduleName));
						} catch (Exception e) {
							NcLogger.TraceException(e);
							asm = null;
						}
						if (asm == null) {
							// A failure of this second attempt throws to the outer catch, which
							// traces it and makes GetAssembly return null.
							asm = Assembly.LoadFrom(moduleName);
							if (asm == null) {
								BugException.ThrowBugException(met, "[ReflectionUtil] LoadModule()：ロードできないモジュール名(" + moduleName + ")が指定されました。");	//ここの前で終了する。
							}
						}
					} else {																//実行Path優先
						try {
							// The same two attempts in the opposite order: moduleName as given
							// first, then the install directory.
							asm = Assembly.LoadFrom(moduleName);
						} catch (Exception e) {
							NcLogger.TraceException(e);
							asm = null;
						}
						if (asm == null) {
							//モジュール名から、戻り値を取得する。
							asm = Assembly.LoadFrom(Melvato.Util.FileUtil.JoinPathName(NcEnvironment.InstallDirectoryPathName, moduleName));
							if (asm == null) {
								BugException.ThrowBugException(met, "[ReflectionUtil] LoadModule()：ロードできないモジュール名(" + moduleName + ")が指定されました。");	//ここの前で終了する。
							}
						}
					}
					try {
						// Add is used rather than indexer assignment. If the key already exists,
						// the duplicate is traced and the newly loaded assembly is returned
						// without replacing the cached one.
						loadedAssemblyDic.Add(moduleName.ToUpper(), asm);
					} catch (ArgumentException e) {
						NcLogger.TraceException(e);
						return asm;
					}
				}
			} catch (Exception e) {
				// Load failures end here, including a null moduleName failing at ToUpper. They are
				// traced and null is returned, so they reach callers as null rather than as an
				// exception.
				NcLogger.Trace(met, "[ReflectionUtil] GetAssembly()：アセンブリ名(" + moduleName + ")が解決できません。");
				NcLogger.TraceException(e);
				return null;
			}
			return asm;
		}

		#region　非publicフィールドに対して、カプセル化を越えて値のセット、値へのゲットを行うメソッド

		/// <summary>
		/// モジュール名、クラス名からtargetにセットする。
		/// </summary>
		/// <param name="moduleName">モジュール名</param>
		/// <param name="className">クラス名</param>
		/// <param name="target">値をセットする対象オブジェクト</param>
		/// <param name="fieldName">フィールド名</param>
		/// <param name="value">値</param>
		public static void ReflectionSetCall(string moduleName, string className, object target, string fieldName, object value) {
			MethodBase met = MethodBase.GetCurrentMethod();



			if(string.IsNullOrEmpty(moduleName)) {
				throw new System.ArgumentException("moduleName is null or empty");
			}

			// Loading the module first puts it in the cache that GetType(className) searches, so a
			// class reachable only through this module can be found.
			Assembly assembly = GetAssembly(moduleName);

			Type type = GetType(className);


			// With these flags GetField finds public and non-public instance fields declared on
			// the type, plus public ones inherited from base classes; private fields declared in a
			// base class are not found. A missing field leaves info null, so SetValue below fails
			// into the catch.
			FieldInfo info = type.GetField(fieldName, BindingFlags.Instance | 
															BindingFlags.Public | 
															BindingFlags.NonPublic);


			try {
				info.SetValue(target, value);
			} catch (Exception e) {
				NcLogger.WriteException(e);
				BugException.ThrowBugException(met, "[ReflectionUtil] ReflectionSetCallで例外発生");
				return;
			}
		}

		/// <summary>
		/// Typeからリフレクションしてセットする。
		/// </summary>
		/// <param name="type">型</param>
		/// <param name="target">値をセットする対象オブジェクト</param>
		/// <param name="fieldName">フィールド名</param>
		/// <param name="value">値</param>
		public static void ReflectionSetCall(Type type, object target, string fieldName, object value)
		{
			MethodBase met = MethodBase.GetCurrentMethod();



			//★★各、クラスのインスタンスに対して使う★★
			if (target != null) {

				// type is used as given, not target.GetType(), so it can name a base class to
				// reach a private field declared there. target must be an instance of that type,
				// or SetValue fails into the catch.
				FieldInfo info = type.GetField(fieldName, BindingFlags.Instance |
															BindingFlags.Public |
															BindingFlags.NonPublic);

				try {
					info.SetValue(target, value);
				} catch (Exception e) {
					NcLogger.WriteException(e);
					BugException.ThrowBugException(met, "[ReflectionUtil] ReflectionSetCallで例外発生");
					return;
				}
			} else {
				throw new System.ArgumentException("target is null");
			}
		}

			
		/// <summary>
		/// targetからリフレクションしてセットする。
		/// </summary>
		/// <param name="target">値をセットする対象オブジェクト</param>
		/// <param name="fieldName">フィールド名</param>
		/// <param name="value">値</param>
		public static void ReflectionSetCall(object target, string fieldName, object value) {
			// Delegates with errorIgnoreFlag set to false, so every problem is reported.
			ReflectionSetCall(target, 
			                  fieldName, 
			                  value,
			                  false);
		}

		/// <summary>
		/// targetからリフレクションしてセットする。指定された変数が無かったときにエラーを無視する
		/// </summary>
		/// <param name="target">値をセットする対象オブジェクト</param>
		/// <param name="fieldName">フィールド名</param>
		/// <param name="value">値</param>
		/// <param name="errorIgnoreFlag">エラーを無視するフラグ</param>
		public static void ReflectionSetCall(object target, 
		                                     string fieldName, 
		                                     object value,
		                                     bool errorIgnoreFlag) {
			MethodBase met = MethodBase.GetCurrentMethod();


			//★★各、クラスのインスタンスに対して使う★★
			if (target != null) {

				// With errorIgnoreFlag true, a null target, a missing field and a failing SetValue
				// all return silently. With false, a null target throws ArgumentException and the
				// other two go to ThrowBugException.
				Type type = null;

				try {
					type = target.GetType();
				} catch (Exception e) {
					if(!errorIgnoreFlag){
						NcLogger.WriteException(e);
						BugException.ThrowBugException(met, "[ReflectionUtil] ReflectionSetCallで例外発生");
					}
				}

				// The lookup uses the runtime type of target, so a private field declared in a
				// base class of that type is not found here; the Type overload can reach it.
				FieldInfo info = type.GetField(fieldName, BindingFlags.Instance |
															BindingFlags.Public |
															BindingFlags.NonPublic);

				// Returning here keeps SetValue from running on a null FieldInfo when errors are
				// ignored.
				if (info == null) {
					if(!errorIgnoreFlag){
						BugException.ThrowBugException(met, 
						          string.Format("[ReflectionUtil] ReflectionSetCallで例外発生 fieldName={0}が存在しません", fieldName));
					}
					return;
				}

				try {
					info.SetValue(target, value);
				} catch (Exception e) {
					if(!errorIgnoreFlag){
						NcLogger.WriteException(e);
						BugException.ThrowBugException(met, "[ReflectionUtil] ReflectionSetCallで例外発生");
					}
					return;
				}
			} else {
				if(!errorIgnoreFlag){
					throw new System.ArgumentException("target is null");
				}
			}
		}


		/// <summary>
		/// モジュール名、クラス名からtargetのstaticフィールドをにセットする。
		/// </summary>
		/// <param name="moduleName">モジュール名</param>
		/// <param name="className">クラス名</param>
		/// <param name="fieldName">フィールド名</param>
		/// <param name="value">値</param>
		public static void ReflectionStaticSetCall(string moduleName, string className, string fieldName, object value) {
			MethodBase met = MethodBase.GetCurrentMethod();		

			Assembly assembly = GetAssembly(moduleName);

			Type type = GetType(className);


			// Static fields declared on the type are searched by exact, case-sensitive name.
			// Without FlattenHierarchy, static fields of base classes are not included, and when
			// no name matches the method returns without any report.
			FieldInfo[] infos = type.GetFields(BindingFlags.Static |
															BindingFlags.Public |
															BindingFlags.NonPublic);

			foreach(FieldInfo info in infos) {
				if(info.Name.Equals(fieldName)) {
					try {
						info.SetValue(null, value);
					} catch (Exception e) {
						NcLogger.WriteException(e);
						BugException.ThrowBugException(met, "[ReflectionUtil] ReflectionSetCallで例外発生");
						// After a failed set the loop moves on to the next field; break ends the
						// loop after the first successful set.
						continue;
					}
					break;
				}
			}
		}

		/// <summary>
		/// モジュール名、クラス名からtargetのstaticフィールドをにセットする。
		/// </summary>
		/// <param name="type">型</param>
		/// <param name="fieldName">フィールド名</param>
		/// <param name="value">値</param>
		public static void ReflectionStaticSetCall(Type type, string fieldName, object value) {
			MethodBase met = MethodBase.GetCurrentMethod();		

			// The same name search as the module overload, run on the given type without loading
			// any assembly.
			FieldInfo[] infos = type.GetFields(BindingFlags.Static |
											   BindingFlags.Public |
											   BindingFlags.NonPublic);

			foreach (FieldInfo info in infos) {
				if(info.Name.Equals(fieldName)) {
					try {
						info.SetValue(null, value);
					} catch (Exception e) {
						NcLogger.WriteException(e);
						BugException.ThrowBugException(met, "[ReflectionUtil] ReflectionSetCallで例外発生");
						continue;
					}
					break;
				}
			}
		}

		/// <summary>
		/// モジュール名、クラス名、fieldName、targetから、値を取得して返す
		/// </summary>
		/// <param name="moduleName">モジュール名</param>
		/// <param name="className">クラス名</param>
		/// <param name="fieldName">フィールド名</param>
		/// <param name="target">値取得対象オブジェクト</param>
		/// <returns></returns>
		public static object ReflectionGetCall(string moduleName, string className, string fieldName, object target) {
			MethodBase met = MethodBase.GetCurrentMethod();


			// A null moduleName skips the lookup entirely and returns null.
			if(moduleName != null) {
				Assembly assembly = GetAssembly(moduleName);

				Type type = GetType(className);


				// Only instance fields are searched. A missing field, or a target that is not an
				// instance of the type, makes GetValue fail into the catch.
				FieldInfo info = type.GetField(fieldName, BindingFlags.Instance | 
															BindingFlags.Public | 
															BindingFlags.NonPublic);

				try {
					return info.GetValue(target);
				} catch (Exception e) {
					NcLogger.WriteException(e);
					BugException.ThrowBugException(met, "[ReflectionUtil] ReflectionGetCallで例外発生");
					return null;
				}
			}
			return null;
		}


		/// <summary>
		/// targetからリフレクションして値を取得する。
		/// </summary>
		/// <param name="target">値取得対象オブジェクト</param>
		/// <param name="fieldName">フィールド名</param>
		public static object ReflectionGetCall(object target, string fieldName) {
			MethodBase met = MethodBase.GetCurrentMethod();


			//★★各、クラスのインスタンスに対して使う★★
			if (target != null) {

				// The field is looked up on the runtime type of target, with the same visibility
				// rules as the setters.
				FieldInfo info = target.GetType().GetField(fieldName, BindingFlags.Instance |
																		BindingFlags.Public |
																		BindingFlags.NonPublic);

				if (info == null) {
					BugException.ThrowBugException(met, 
					  string.Format("[ReflectionUtil] ReflectionGetCallで例外発生 fieldName={0}が存在しません。", fieldName));
				}

				try {
					return info.GetValue(target);
				} catch (Exception e) {
					NcLogger.WriteException(e);
					BugException.ThrowBugException(met, "[ReflectionUtil] ReflectionGetCallで例外発生");
					return null;
				}
			} else {
				BugException.ThrowBugException(met, "[ReflectionUtil] ReflectionGetCallで例外発生 targetがnull");
				return null;
			}
		}

		/// <summary>
		/// 指定target-methodに、指定arg引数でリフレクション実行する。
		/// </summary>
		/// <param name="target">実行オブジェクト。</param>
		/// <param name="methodName">実行メソッド名</param>
		/// <param name="args">実行メソッドの引数</param>
		public static object ReflectionMethodCall(object target, string methodName, object[] args) {
			MethodBase met = MethodBase.GetCurrentMethod();

			Type type = null;
			try {
				type = target.GetType();
			} catch(Exception e) {
				NcLogger.WriteException(e);
				BugException.ThrowBugException(met, "[ReflectionUtil] ReflectionMethodCallで例外発生 target="+target.ToString() + " methodName=" + methodName);
			}

			// InvokeMember chooses among public and non-public instance methods by name and by the
			// runtime types of args. Exceptions from this call are not caught here, and an
			// exception thrown by the invoked method arrives wrapped in TargetInvocationException.
			return(type.InvokeMember(methodName,
				BindingFlags.Instance 
				| BindingFlags.Public  | BindingFlags.NonPublic
				| BindingFlags.InvokeMethod, null, target, args) );
		}
		
		/// <summary>
		/// 指定target-methodに、指定arg引数でリフレクション実行する。
		/// </summary>
		/// <param name="target">実行オブジェクト。</param>
		/// <param name="propName">実行メソッド名</param>
		public static object ReflectionProperyGetCall(object target, string propName) {
			MethodBase met = MethodBase.GetCurrentMethod();

			Type type = null;
			try {
				type = target.GetType();
			} catch(Exception e) {
				NcLogger.WriteException(e);
				BugException.ThrowBugException(met, "[ReflectionUtil] ReflectionProperyGetCallで例外発生 target="+target.ToString() + " propName=" + propName);
			}

			// Each public property name is written to the debug log before the lookup, so the log
			// shows the names that propName is compared against.
			PropertyInfo[] infos = type.GetProperties();
			foreach(PropertyInfo info in infos) {
				NcLogger.Debug(met, info.Name);
			}
			
			try {
				// GetProperty with only a name finds public properties. An unknown name yields
				// null, so GetValue then fails into the catch, and null is returned if
				// ThrowBugException returns.
				return type.GetProperty(propName).GetValue(target,null);	//プロパティ取得
			} catch(Exception e) {
				NcLogger.WriteException(e);
				BugException.ThrowBugException(met, "[ReflectionUtil] ReflectionMethodCallで例外発生 target="+target.ToString() + " propName=" + propName);
			}
			return null;
		}

		/// <summary>
		/// 指定target-methodに、指定arg引数でリフレクション実行する。
		/// </summary>
		/// <param name="target">実行オブジェクト。</param>
		/// <param name="propName">実行プロパティ</param>
		/// <param name="propValue">セットするプロパティ</param>
		public static object ReflectionProperySetCall(object target, string propName, object propValue) {
			MethodBase met = MethodBase.GetCurrentMethod();

			Type type = null;
			try {
				type = target.GetType();
			} catch(Exception e) {
				NcLogger.WriteException(e);
				BugException.ThrowBugException(met, "[ReflectionUtil] ReflectionProperySetCallで例外発生 target="+target.ToString() + " propName=" + propName);
			}

			try {
				// Uses the same public-only property lookup as the getter. The method returns null
				// on every path that reaches its end, so its return value carries no result.
				type.GetProperty(propName).SetValue(target,propValue,null);	//プロパティ取得
			} catch(Exception e) {
				NcLogger.WriteException(e);
				BugException.ThrowBugException(met, "[ReflectionUtil] ReflectionProperySetCallで例外発生 target="+target.ToString() + " propName=" + propName);
			}
			return null;
		}

		/// <summary>
		/// モジュール名、クラス名、ファンクション名、引数を指定して、メソッドを実行する。
		/// </summary>
		/// <param name="moduleName">モジュール名</param>
		/// <param name="className">クラス名</param>
		/// <param name="methodName">メソッド名</param>
		/// <param name="args">引数</param>
		/// <returns>返戻値のObject型</returns>
		public static object ReflectionMethodCall(string moduleName, string className, string methodName, object[] args) {
			MethodBase met = MethodBase.GetCurrentMethod();


			Type t = GetType(moduleName, className);
			try {
				// A new instance is created with the parameterless constructor for each call, so
				// instance state does not carry over between calls.
				object target = CreateInstance(t);
				return (t.InvokeMember(	methodName,
					BindingFlags.Instance 
					| BindingFlags.Public | BindingFlags.NonPublic
					| BindingFlags.InvokeMethod, null, target, args) );
			} catch(Exception e) {
				NcLogger.WriteException(e);
				BugException.ThrowBugException(met, "[ReflectionUtil] ReflectionMethodCallで例外発生 moduleName = " + moduleName + " methodName=" + methodName);
			}
			return null;
		}

		/// <summary>
		/// モジュール名、クラス名、ファンクション名、引数を指定して、メソッドを実行する。
		/// </summary>
		/// <param name="moduleName">モジュール名</param>
		/// <param name="className">クラス名</param>
		/// <param name="methodName">メソッド名</param>
		/// <param name="args">引数</param>
		/// <returns>返戻値のObject型</returns>
		public static object ReflectionStaticMethodCall(string moduleName, string className, string methodName, object[] args) {
			MethodBase met = MethodBase.GetCurrentMethod();


			Type t = GetType(moduleName, className);
			
			try {
				// With BindingFlags.Static and a null target, only static methods are considered
				// and no instance is created.
				return (t.InvokeMember(	methodName,
					BindingFlags.Static 
					| BindingFlags.Public | BindingFlags.NonPublic
					| BindingFlags.InvokeMethod, null, null, args) );
			} catch(Exception e) {
				NcLogger.WriteException(e);
				BugException.ThrowBugException(met, "[ReflectionUtil] ReflectionStaticMethodCallで例外発生 moduleName = " + moduleName + " methodName=" + methodName);
			}
			return null;
		}
		#endregion
	}
	#endregion



	#region -- MethodLoggerProxyクラスー
	/// <summary>
	/// MethodLoggerProxyクラス
	/// </summary>
	class MethodLoggerProxy:System.Runtime.Remoting.Proxies.RealProxy
	{
		/// <summary>
		/// ロギング対象のオブジェクト
		/// </summary>
		private readonly System.MarshalByRefObject target;
		
		/// <summary>
		/// ログファイル名
		/// </summary>
		private readonly string logfile;

		/// <summary>
		/// 詳細ログフラグ
		/// </summary>
		private readonly bool verbose;

		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="target">ロギング対象のオブジェクト</param>
		/// <param name="t">typeオブジェクト</param>
		/// <param name="logfile">ログファイル名</param>
		/// <param name="verbose">詳細ログフラグ</param>
		public MethodLoggerProxy(System.MarshalByRefObject target, System.Type t, string logfile, bool verbose):base(t){
			// target is the real object the proxy forwards calls to; the base constructor receives
			// t, the type that the transparent proxy presents.
			this.target = target;
			this.logfile = logfile;
			this.verbose = verbose;
		}

		
		/// <summary>
		/// Logging対象呼び出し
		/// </summary>
		/// <param name="msg">メッセージ</param>
		/// <returns>処理結果</returns>
		public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage msg) {
			// Every message is cast to IMethodCallMessage; construction calls also implement that
			// interface, so both kinds pass through this cast.
			System.Runtime.Remoting.Messaging.IMethodCallMessage callmsg = (System.Runtime.Remoting.Messaging.IMethodCallMessage)msg;
			System.Runtime.Remoting.Messaging.IMethodReturnMessage retmsg = null;

			// A construction call initializes the real object through its own real proxy and
			// answers with this proxy's transparent proxy. The creator therefore holds the logging
			// proxy rather than the object itself, and the construction is not logged.
			System.Runtime.Remoting.Activation.IConstructionCallMessage ctor = callmsg as System.Runtime.Remoting.Activation.IConstructionCallMessage;
			if(ctor != null) {
				System.Runtime.Remoting.RemotingServices.GetRealProxy(target).InitializeServerObject(ctor);
				System.MarshalByRefObject tp = GetTransparentProxy() as System.MarshalByRefObject;
				retmsg = System.Runtime.Remoting.Services.EnterpriseServicesHelper.CreateConstructionReturnMessage(ctor, tp);
			}else {
				try {
					// Input arguments are collected as XML-like lines. With verbose, each value
					// goes through StringUtil.ReflectionToString; otherwise string.Format uses the
					// value's ToString.
					System.Collections.ArrayList login = new System.Collections.ArrayList();
					System.Collections.ArrayList logout = new System.Collections.ArrayList();

					//in引数
					login.Add("\t<in>\n");
					for(int i=0; i < callmsg.InArgCount; i++) {
						login.Add(string.Format("\t\t<{0}>{1}</{0}>\n", callmsg.GetInArgName(i), (verbose)?Melvato.Util.StringUtil.ReflectionToString(callmsg.GetInArg(i)):callmsg.GetInArg(i)));
					}
					login.Add("\t</in>\n");

					// The two timestamps bracket only the forwarded call, so laptime excludes the
					// time spent building the log.
					System.DateTime s = System.DateTime.Now;
					retmsg = System.Runtime.Remoting.RemotingServices.ExecuteMessage(target, callmsg);
					System.DateTime e = System.DateTime.Now;
				
					//out引数
					if(retmsg.Exception == null) {
						logout.Add("\t<out>\n");

						for(int i=0; i < retmsg.OutArgCount; i++) {
							logout.Add(string.Format("\t\t<{0}>{1}</{0}>\n", retmsg.GetOutArgName(i), (verbose)?Melvato.Util.StringUtil.ReflectionToString(retmsg.GetOutArg(i)):retmsg.GetOutArg(i)));
						}
						logout.Add("\t</out>\n");
						logout.Add(string.Format("\t<return>{0}</return>\n", (verbose)?Melvato.Util.StringUtil.ReflectionToString(retmsg.ReturnValue):retmsg.ReturnValue));
					 }else {
						logout.Add(string.Format("\t<exception type=\"{0}\">{1}</exception>\n", retmsg.Exception.GetType(), retmsg.Exception.Message));
					}

					//ログを出力
					System.Text.StringBuilder log = new System.Text.StringBuilder();
					// Example: for a call Add(a = 1) on class Calc that returns 2, the text is
					// <Calc.Add start=... laptime=...>, then <in> with <a>1</a>, then an empty
					// <out></out> pair, then <return>2</return>, then </Calc.Add>.
					log.AppendLine(string.Format("<{0}.{1} start=\"{2}\" laptime=\"{3}\">", target.GetType().Name, callmsg.MethodName, s, e-s)); 
					for(int i=0; i<login.Count; i++) {
						log.Append(login[i]);
					}
					for(int i=0; i<logout.Count; i++) {
						log.Append(logout[i]);
					}
					log.AppendLine(string.Format("</{0}.{1}>", target.GetType().Name, callmsg.MethodName));

					// A logfile of console.out, in any letter case, writes to standard output. Any
					// other non-null name is opened in append mode and closed after each call, and
					// a null logfile sends the text to NcLogger.Trace under the called method.
					if(logfile != null) {
						using(System.IO.StreamWriter sw = (logfile.ToLower().Equals("console.out")) ?
							new System.IO.StreamWriter(System.Console.OpenStandardOutput(1024))
							:
							new System.IO.StreamWriter(logfile, true)
						) {
							
							sw.WriteLine(log.ToString());
						}
					} else {
						NcLogger.Trace(callmsg.MethodBase, System.Environment.NewLine + log.ToString());
					}
				} catch {
				}
			}
			// Errors while building or writing the log are discarded by the empty catch, so
			// retmsg, holding the real call's result or exception, is returned unchanged.
			return retmsg;
		}
	}
	#endregion


	#region -- MethodLoggerAttributeクラス
	/// <summary>
	/// メソッドログ用のクラスに指定するアトリビュート
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class MethodLoggerAttribute:System.Runtime.Remoting.Proxies.ProxyAttribute
	{
		/// <summary>
		/// ログファイル名
		/// </summary>
		private readonly string logfile;

		
		/// <summary>
		/// 詳細ログフラグ
		/// </summary>
		private readonly bool verbose;

		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="logfile">ログファイル名</param>
		/// <param name="verbose">詳細ログフラグ</param>
		public MethodLoggerAttribute(string logfile, bool verbose) {
			// logfile and verbose are passed unchanged to each MethodLoggerProxy this attribute
			// creates.
			this.logfile = logfile;
			this.verbose = verbose;
		}

		
		/// <summary>
		/// インスタンス化
		/// </summary>
		/// <param name="serverType">サーバータイプ</param>
		/// <returns>MashalByRefObject</returns>
		public override System.MarshalByRefObject CreateInstance(System.Type serverType) {
			// ProxyAttribute applies to classes derived from ContextBoundObject. Creating such a
			// class calls this method, which builds the real object through base.CreateInstance,
			// wraps it in a MethodLoggerProxy and returns the transparent proxy in its place.
			return new MethodLoggerProxy(base.CreateInstance(serverType), serverType, logfile, verbose).GetTransparentProxy() as System.MarshalByRefObject;
		}
	}
	#endregion
}
