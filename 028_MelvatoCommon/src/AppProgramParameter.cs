/*
 * Stores application start-up settings as plain properties on top of ProgramParameter. The
 * defaults are single execution on, the missing-argument flag on, rerun off, a double-check value
 * of 0 and no description text.
 */
using System;
using Melvato.Util;
using System.Security.Principal;

namespace Melvato.Common
{
  /// <summary>
  /// アプリケーション専用のプログラムパラメータ。
  /// </summary>
  public class AppProgramParameter : ProgramParameter
  {
    private bool isRerun = false;
    private bool isSingleExecution = true;
    private string pwauthDescriptionText = null;
    private bool isNotfoundArgument = true;

    public AppProgramParameter()
    {
      StartingTimeDoubleChecking = 0;
    }

    [Obsolete( "Melvato.BzProduct.Common.NbAppProgramクラスのIsBreakProgramParameterError()メソッドをoverrideするように変更してください" )]
    public bool NotfoundArgument {
      get { return isNotfoundArgument; }
      set { isNotfoundArgument = value; }
    }

    public bool SingleExecution {
      get { return isSingleExecution; }
      set { isSingleExecution = value; }
    }

    public int StartingTimeDoubleChecking { get; set; }

    public string PasswordAuthenticationDescriptionText {
      get { return pwauthDescriptionText; }
      // Null assignments are ignored, so once text is set this property cannot clear it back to
      // null.
      set {
        if( value != null ) {
          pwauthDescriptionText = value;
        }
      }
    }

    public bool IsReRunOption {
      get { return isRerun; }
      set { isRerun = value; }
    }
  }
}
