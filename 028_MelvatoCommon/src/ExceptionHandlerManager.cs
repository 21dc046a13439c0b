/*
 * Registers an unhandled-exception handler for a form or service component by creating a new
 * ExceptionHandler on every call and handing the component to it; the second overload also
 * forwards a notification state.
 */
namespace Melvato.Common
{
    /// <summary>
    /// 未ハンドル例外ハンドリングマネージャー
    /// </summary>
    public static class ExceptionHandlerManager
    {
        /// <summary>
        /// 未ハンドル例外ハンドラーを登録
        /// </summary>
        /// <param name="ncComponent">イベント発生を監視するコンポーネント(Form/Service)</param>
        public static void RegistEventHandler(NcComponent ncComponent)
        {
            // No handler instance is kept here, so each call builds its own and nothing is shared
            // between registrations.
            ExceptionHandler handler = new ExceptionHandler();
            handler.RegistEventHandler(ncComponent);
        }

        /// <summary>
        /// 未ハンドル例外ハンドラーを登録
        /// </summary>
        /// <param name="ncComponent">イベント発生を監視するコンポーネント(Form/Service)</param>
        /// <param name="state">エラー発生時に通知レベルを変更する場合の引数(通常は使用しない)</param>
        public static void RegistEventHandler(NcComponent ncComponent, ExceptionHandlerNotityState state)
        {
            ExceptionHandler handler = new ExceptionHandler();
            handler.RegistEventHandler(ncComponent, state);
        }
    }
}
