/*
 * Finds the product property files on disk and loads them into one shared PropertyConfigFile that
 * the static lookup methods read. Loading runs in phases that must go in order. InitializePhase1
 * locates and loads the pdgrd file, and phases 2 to 4 need both its path and the store it creates
 * to add the pdpty base file, the Carnival file and an optional tailoring file. Each located path
 * is cached in a static field, so a path found once is reused. For each file the .pdz form goes
 * through the encrypted loader and the .properties form is read as plain text.
 */
using System;
using System.Collections.Generic;
using Melvato.Util;
using Melvato.Util.Security;

namespace Melvato.Common {

    public static class NcProperty {

        /// <summary>
        /// Handed to NcUtilProperty in InitializePhase2 so code behind IPropertyMechanism reads
        /// this class's shared store, with the same exceptions as GetProperty.
        /// </summary>
        private class NcPropertyBridge : IPropertyMechanism {
            public string GetProperty(string key) {
                return NcProperty.GetProperty(key);
            }
        }

        public const string PDGRD_CRYTOGRAM_FILENAME = "pdgrd.pdz";
        public const string PDGRD_TEXT_FILENAME = "pdgrd.properties";
        public const string PDPTY_CRYTOGRAM_FILENAME = "pdpty.pdz";
        public const string PDPTY_TEXT_FILENAME = "pdpty.properties";
        public const string PDCARNIVAL_AES128_FILENAME = "Carnival.pdzz";
        public const string PDCARNIVAL_CRYTOGRAM_FILENAME = "Carnival.pdz";
        public const string PDCARNIVAL_TEXT_FILENAME = "Carnival.properties";
        public const string TAILOR_CRYTOGRAM_FILENAME = "pdgrd_tailoring.pdz";
        public const string TAILOR_TEXT_FILENAME = "pdgrd_tailoring.properties";

        /// <summary>
        /// Shared store for every loaded file; null until InitializePhase1 runs, and each lookup
        /// throws AbnormalEndException while it is null.
        /// </summary>
        private static PropertyConfigFile pdprofFile = null;
        private static string pdgrdPath = null;
        private static string pdptyPath = null;
        private static string pdCarnivalPath = null;
        private static string pdTailorPath = null;
        /// <summary>
        /// Set only when InitializePhase4 has loaded a tailoring file; read through IsOEM.
        /// </summary>
        private static bool loadTailorFile = false;

        public static bool IsOEM {
            get { return loadTailorFile; }
        }

        /// <summary>
        /// Returns the cached pdgrd path, which stays null until InitializePhase1 has found one.
        /// </summary>
        public static string GetProductConfigFile() {
            return pdgrdPath;
        }

        /// <summary>
        /// Looks in the pdgrd file's folder, then the install directory, its Env and its Etc
        /// folder, taking the first hit. A null result is not cached, so the next call searches
        /// again. Throws when no pdgrd path is known yet.
        /// </summary>
        public static string GetBaseConfigFile() {
            if( pdptyPath != null ) {
                return pdptyPath;
            }

            if( pdgrdPath == null ) {
                throw new AbnormalEndException( 52, "pdgrd.pdz does not exist." );
            }

            pdptyPath = CheckBaseConfigFile( FileUtil.GetParentDirectoryOfFilePath( pdgrdPath ) );

            if( pdptyPath != null ) {
                return pdptyPath;
            }

            pdptyPath = CheckBaseConfigFile( NcEnvironment.InstallDirectoryPathName );

            if( pdptyPath != null ) {
                return pdptyPath;
            }

            pdptyPath = CheckBaseConfigFile( FileUtil.JoinPathName( NcEnvironment.InstallDirectoryPathName, "Env" ) );

            if( pdptyPath != null ) {
                return pdptyPath;
            }

            pdptyPath = CheckBaseConfigFile( FileUtil.JoinPathName( NcEnvironment.InstallDirectoryPathName, "Etc" ) );

            return pdptyPath;
        }

        /// <summary>
        /// Carnivalファイルのファイルパスを返す。
        /// </summary>
        /// <returns>Carnivalファイルのパス</returns>
        /// <exception cref="AbnormalEndException">pdgrdファイルが見つからない場合</exception>
        public static string GetCarnivalConfigFile() {
            if( pdCarnivalPath != null ) {
                return pdCarnivalPath;
            }

            if( pdgrdPath == null ) {
                throw new AbnormalEndException( 52, "pdgrd.pdz does not exist." );
            }

            // Same four-place order as GetBaseConfigFile; within each folder
            // CheckCarnivalConfigFile prefers .pdzz, then .pdz, then .properties.
            pdCarnivalPath = CheckCarnivalConfigFile( FileUtil.GetParentDirectoryOfFilePath( pdgrdPath ) );

            if( pdCarnivalPath != null ) {
                return pdCarnivalPath;
            }

            pdCarnivalPath = CheckCarnivalConfigFile( NcEnvironment.InstallDirectoryPathName );

            if( pdCarnivalPath != null ) {
                return pdCarnivalPath;
            }

            pdCarnivalPath = CheckCarnivalConfigFile( FileUtil.JoinPathName( NcEnvironment.InstallDirectoryPathName, "Env" ) );

            if( pdCarnivalPath != null ) {
                return pdCarnivalPath;
            }

            pdCarnivalPath = CheckCarnivalConfigFile( FileUtil.JoinPathName( NcEnvironment.InstallDirectoryPathName, "Etc" ) );

            return pdCarnivalPath;
        }

        /// <summary>
        /// pdgrd_tailoring.pdzファイルのパスを取得
        /// </summary>
        public static string GetTailorConfigFile() {
            if( pdTailorPath != null ) {
                return pdTailorPath;
            }

            if( pdgrdPath == null ) {
                throw new AbnormalEndException( 52, "pdgrd.pdz does not exist." );
            }

            // Same four-place order; a null result is normal here because the tailoring file is
            // optional.
            pdTailorPath = CheckTailorConfigFile( FileUtil.GetParentDirectoryOfFilePath( pdgrdPath ) );

            if( pdTailorPath != null ) {
                return pdTailorPath;
            }

            pdTailorPath = CheckTailorConfigFile( NcEnvironment.InstallDirectoryPathName );

            if( pdTailorPath != null ) {
                return pdTailorPath;
            }

            pdTailorPath = CheckTailorConfigFile( FileUtil.JoinPathName( NcEnvironment.InstallDirectoryPathName, "Env" ) );

            if( pdTailorPath != null ) {
                return pdTailorPath;
            }

            pdTailorPath = CheckTailorConfigFile( FileUtil.JoinPathName( NcEnvironment.InstallDirectoryPathName, "Etc" ) );

            return pdTailorPath;
        }

        /// <summary>
        /// Must run first: it fixes pdgrdPath, creates a new store replacing any earlier one, and
        /// loads the pdgrd file into it. A missing file ends with AbnormalEndException.
        /// </summary>
        internal static void InitializePhase1( NcComponent ncc, string path ) {
            pdgrdPath = GetProductConfigFile( path );

            if( pdgrdPath == null ) {
                throw new AbnormalEndException( 52, "pdgrd.pdz does not exist." );
            }

            // pdgrdファイル
            pdprofFile = new PropertyConfigFile( "Product Property" );

            // The extension picks the loader case-insensitively, so pdgrd.pdz and PDGRD.PDZ both
            // go through LoadCrytogramProperty and any other name is read as plain text.
            if( pdgrdPath.EndsWith( "pdz", StringComparison.OrdinalIgnoreCase ) == true ) {
                pdprofFile.LoadCrytogramProperty( pdgrdPath, "%CaHome%", "Since 2010", "Intel (R)" );
            }
            else {
                pdprofFile.LoadProperty( pdgrdPath );
            }
        }

        /// <summary>
        /// Loads the base file into the same store after the pdgrd content, reusing a path already
        /// cached by an earlier GetBaseConfigFile call. It then registers the bridge so
        /// NcUtilProperty can read properties.
        /// </summary>
        internal static void InitializePhase2() {
            // pdptyファイル
            if( pdptyPath == null ) {
                pdptyPath = GetBaseConfigFile();

                if( pdptyPath == null ) {
                    throw new AbnormalEndException( 52, "pdpty.pdz does not exist." );
                }
            }

            if( pdprofFile == null ) {
                throw new AbnormalEndException( 52, "The property information is not initialized." );
            }

            if( pdptyPath.EndsWith( "pdz", StringComparison.OrdinalIgnoreCase ) == true ) {
                pdprofFile.LoadCrytogramProperty( pdptyPath, "%CaHome%", "Since 2010", "Intel (R)" );
            }
            else {
                pdprofFile.LoadProperty( pdptyPath );
            }

            NcUtilProperty.RegistPolicyMechanism( new NcPropertyBridge() );
        }

        /// <summary>
        /// Adds the Carnival file to the shared store; unlike InitializePhase4, a missing file here
        /// is an error.
        /// </summary>
        internal static void InitializePhase3() {
            // Carnivalファイル読込
            if( pdCarnivalPath == null ) {
                pdCarnivalPath = GetCarnivalConfigFile();

                if( pdCarnivalPath == null ) {
                    throw new AbnormalEndException( 52, "Carnival.pdz does not exist." );
                }
            }

            if( pdprofFile == null ) {
                throw new AbnormalEndException( 52, "The property information is not initialized." );
            }

            // A .pdzz file is opened by NcCoding.DecryptOfFileAes128 with SecretKeyPlace.Location2
            // as a stream that the using block disposes after loading. A .pdz file goes through
            // the encrypted loader, and any other name is read as plain text.
            if( pdCarnivalPath.EndsWith( "pdzz", StringComparison.OrdinalIgnoreCase ) == true ) {
                using( var s = NcCoding.DecryptOfFileAes128( pdCarnivalPath, NcCoding.SecretKeyPlace.Location2 ) ) {
                    pdprofFile.LoadProperty( s );
                }
            }
            else if( pdCarnivalPath.EndsWith( "pdz", StringComparison.OrdinalIgnoreCase ) == true ) {
                pdprofFile.LoadCrytogramProperty( pdCarnivalPath, "%CaHome%", "Since 2010", "Intel (R)" );
            }
            else {
                pdprofFile.LoadProperty( pdCarnivalPath );
            }
        }

        /// <summary>
        /// Optional step: with no tailoring file it logs a trace and returns, leaving IsOEM false;
        /// a loaded file sets IsOEM to true.
        /// </summary>
        internal static void InitializePhase4() {
            // pdgrd_tailoring.pdz読込
            if( pdTailorPath == null ) {
                pdTailorPath = GetTailorConfigFile();

                if( pdTailorPath == null ) {
                    NcUtilLogger.Trace( System.Reflection.MethodBase.GetCurrentMethod(), "NFW: NcProperty Initialize Phase4. A Tailor file does not exist." );
                    return; //pdgrd_tailoring.pdzのファイルがない場合は読込なし
                }
            }

            if( pdprofFile == null ) {
                throw new AbnormalEndException( 52, "The property information is not initialized." );
            }

            if( pdTailorPath.EndsWith( "pdz", StringComparison.OrdinalIgnoreCase ) ) {
                pdprofFile.LoadCrytogramProperty( pdTailorPath, "%CaHome%", "Since 2010", "Intel (R)" );
            }
            else {
                pdprofFile.LoadProperty( pdTailorPath );
            }

            loadTailorFile = true;
        }

        /// <summary>
        /// Adds one more encrypted file to the shared store; InitializePhase1 must already have
        /// created the store, or the call fails on the null field.
        /// </summary>
        public static void LoadCrytogramProperty( string filepath ) {
            pdprofFile.LoadCrytogramProperty( filepath, "%CaHome%", "Since 2010", "Intel (R)" );
        }

        /// <summary>
        /// Builds a separate store and leaves the shared state untouched, searching only
        /// installPath's Env folder. It returns null when no pdgrd file is there, and adds the
        /// tailoring file only after a pdgrd file has loaded.
        /// </summary>
        public static PropertyConfigFile LoadPropertyFromTool( string installPath ) {
            string envFile = FileUtil.JoinPathName( installPath, "Env" );

            string pdgrdPath_load = CheckProductConfigFile( envFile );
            if( pdgrdPath_load != null ) {
                PropertyConfigFile pdpro = new PropertyConfigFile( "Product Property" );

                if( pdgrdPath_load.EndsWith( "pdz", StringComparison.OrdinalIgnoreCase ) == true ) {
                    pdpro.LoadCrytogramProperty( pdgrdPath_load, "%CaHome%", "Since 2010", "Intel (R)" );
                }
                else {
                    pdpro.LoadProperty( pdgrdPath_load );
                }

                // OEM TAILOR
                string tailorPath_load = CheckTailorConfigFile( envFile );
                if( tailorPath_load != null ) {
                    if( tailorPath_load.EndsWith( "pdz", StringComparison.OrdinalIgnoreCase ) ) {
                        pdpro.LoadCrytogramProperty( tailorPath_load, "%CaHome%", "Since 2010", "Intel (R)" );
                    }
                    else {
                        pdpro.LoadProperty( tailorPath_load );
                    }
                }

                return pdpro;
            }

            return null;
        }

        /// <summary>
        /// Reports a missing key as false instead of throwing KeyNotFoundException as GetProperty
        /// does.
        /// </summary>
        public static bool HasProperty( string key ) {
            if( pdprofFile == null ) {
                throw new AbnormalEndException( 52, "The property information is not initialized." );
            }

            return ( pdprofFile.GetProperty( key ) != null );
        }

        /// <summary>
        /// A missing key throws KeyNotFoundException carrying the key; callers that want a default
        /// use HasProperty first, or GetPropertyAsInt.
        /// </summary>
        public static string GetProperty( string key ) {
            if( pdprofFile == null ) {
                throw new AbnormalEndException( 52, "The property information is not initialized." );
            }

            string s = pdprofFile.GetProperty( key );

            if( s == null ) {
                throw new KeyNotFoundException( key );
            }

            return s;
        }

        public static string[] GetPropertyAsArray( string key, string delimiter ) {
            string s = GetProperty( key );

            if( s == null ) {
                throw new KeyNotFoundException( key );
            }

            // Each character of delimiter is a separator and empty entries are kept: with
            // delimiter ,; the value a,,b;c gives a, an empty string, b and c.
            return s.Split( delimiter.ToCharArray() );
        }

        public static bool GetPropertyAsBool( string key ) {
            string s = GetProperty( key );

            if( s == null ) {
                throw new KeyNotFoundException( key );
            }

            // Conversion follows StringUtil.ToBool; a missing key has already thrown from
            // GetProperty.
            return StringUtil.ToBool( s );
        }

        /// <summary>
        /// Falls back to defValue when the key is missing, the text is not an integer, or it is
        /// outside int range. For example, 42 gives 42, abc gives defValue, and 9999999999
        /// overflows and gives defValue. An uninitialized store still throws AbnormalEndException.
        /// </summary>
        public static int GetPropertyAsInt( string key, int defValue ) {
            try {
                string s = GetProperty( key );
                return (s == null) ? defValue : int.Parse( s );
            }
            catch( KeyNotFoundException ) {
                return defValue;
            }
            catch( FormatException ) {
                return defValue;
            }
            catch( OverflowException ) {
                return defValue;
            }
        }

        /// <summary>
        /// Passes the pattern straight to the store's SearchKeys, so matching follows
        /// PropertyConfigFile's rules.
        /// </summary>
        public static string[] SearchKeys( string s ) {
            if( pdprofFile == null ) {
                throw new AbnormalEndException( 52, "The property information is not initialized." );
            }

            return pdprofFile.SearchKeys( s );
        }

        /// <summary>
        /// Tries up to nine folders and the first hit wins. The order is the given path with its
        /// Env and Etc (skipped when path is null), then the program's stored folder with its Env
        /// and Etc, then the current directory with its Env and Etc. Returns null when none holds a
        /// pdgrd file.
        /// </summary>
        private static string GetProductConfigFile( string path ) {
            string filepath = null;
            string inspath = null;

            if( path != null ) {
                // 第一候補 : 指定された格納パス
                filepath = CheckProductConfigFile( path );

                if( filepath != null ) {
                    return filepath;
                }

                // 第二候補 : 指定された格納パスのEnv
                filepath = CheckProductConfigFile( FileUtil.JoinPathName( path, "Env" ) );

                if( filepath != null ) {
                    return filepath;
                }

                // 第三候補 : 指定された格納パスのEtc
                filepath = CheckProductConfigFile( FileUtil.JoinPathName( path, "Etc" ) );

                if( filepath != null ) {
                    return filepath;
                }
            }

            inspath = ProcessUtil.GetProgramStoredPathName();

            // 製品Property格納パスを取得する
            filepath = CheckProductConfigFile( inspath );

            if( filepath != null ) {
                return filepath;
            }

            filepath = CheckProductConfigFile( FileUtil.JoinPathName( inspath, "Env" ) );

            if( filepath != null ) {
                return filepath;
            }

            filepath = CheckProductConfigFile( FileUtil.JoinPathName( inspath, "Etc" ) );

            if( filepath != null ) {
                return filepath;
            }

            inspath = FileUtil.GetCurrentDirectory();

            // 製品Property格納パスを取得する
            filepath = CheckProductConfigFile( inspath );

            if( filepath != null ) {
                return filepath;
            }

            filepath = CheckProductConfigFile( FileUtil.JoinPathName( inspath, "Env" ) );

            if( filepath != null ) {
                return filepath;
            }

            filepath = CheckProductConfigFile( FileUtil.JoinPathName( inspath, "Etc" ) );

            if( filepath != null ) {
                return filepath;
            }

            return null;
        }

        /// <summary>
        /// Returns null for a null or empty path or a missing folder. Within a folder pdgrd.pdz is
        /// checked before pdgrd.properties, so with both present the encrypted file is used.
        /// </summary>
        private static string CheckProductConfigFile( string path ) {
            if( string.IsNullOrEmpty( path ) ) {
                return null;
            }

            if( System.IO.Directory.Exists( path ) == false ) {
                return null;
            }

            string pdgrdPath_pdz = FileUtil.JoinPathName( path, PDGRD_CRYTOGRAM_FILENAME );

            if( FileUtil.ExistFile( pdgrdPath_pdz ) == true ) {
                return pdgrdPath_pdz;
            }

            string pdgrdPath_properties = FileUtil.JoinPathName( path, PDGRD_TEXT_FILENAME );

            if( FileUtil.ExistFile( pdgrdPath_properties ) == true ) {
                return pdgrdPath_properties;
            }

            return null;
        }

        /// <summary>
        /// Same rules as CheckProductConfigFile for the pdpty pair, with pdpty.pdz ahead of
        /// pdpty.properties.
        /// </summary>
        private static string CheckBaseConfigFile( string path ) {
            if( string.IsNullOrEmpty( path ) ) {
                return null;
            }

            if( System.IO.Directory.Exists( path ) == false ) {
                return null;
            }

            string pdptyPath_pdz = FileUtil.JoinPathName( path, PDPTY_CRYTOGRAM_FILENAME );

            if( FileUtil.ExistFile( pdptyPath_pdz ) == true ) {
                return pdptyPath_pdz;
            }


            string pdptyPath_properties = FileUtil.JoinPathName( path, PDPTY_TEXT_FILENAME );

            if( FileUtil.ExistFile( pdptyPath_properties ) == true ) {
                return pdptyPath_properties;
            }

            return null;
        }

        /// <summary>
        /// パスに、Carnivalファイルがあるかチェックし返す
        /// </summary>
        /// <param name="path">チェックするパス</param>
        /// <returns>パス内にあるCarnivalファイルのパス、ない場合はnull</returns>
        private static string CheckCarnivalConfigFile( string path ) {
            // Names are tried from .pdzz to .pdz to .properties, and the first one that exists is
            // returned.
            string pdgrdPath_pdzz = FileUtil.JoinPathName( path, PDCARNIVAL_AES128_FILENAME );
            if( FileUtil.ExistFile( pdgrdPath_pdzz ) == true ) {
                return pdgrdPath_pdzz;
            }

            string pdgrdPath_pdz = FileUtil.JoinPathName( path, PDCARNIVAL_CRYTOGRAM_FILENAME );
            if( FileUtil.ExistFile( pdgrdPath_pdz ) == true ) {
                return pdgrdPath_pdz;
            }

            string pdgrdPath_properties = FileUtil.JoinPathName( path, PDCARNIVAL_TEXT_FILENAME );
            if( FileUtil.ExistFile( pdgrdPath_properties ) == true ) {
                return pdgrdPath_properties;
            }

            return null;
        }

        /// <summary>
        /// パスに、pdgrd_tailoring.pdzファイルがあるかチェックし返す
        /// </summary>
        /// <param name="path">チェックするパス</param>
        /// <returns>パス内にある、pdgrd_tailoring.pdzファイルのパス、ない場合はnull</returns>
        private static string CheckTailorConfigFile( string path ) {
            // The .pdz name is checked before the .properties one, so the encrypted file wins when
            // both exist.
            string pdgrdPath_pdz = FileUtil.JoinPathName( path, TAILOR_CRYTOGRAM_FILENAME );
            if( FileUtil.ExistFile( pdgrdPath_pdz ) == true ) {
                return pdgrdPath_pdz;
            }

            string pdgrdPath_properties = FileUtil.JoinPathName( path, TAILOR_TEXT_FILENAME );
            if( FileUtil.ExistFile( pdgrdPath_properties ) == true ) {
                return pdgrdPath_properties;
            }

            return null;
        }

    }
}
