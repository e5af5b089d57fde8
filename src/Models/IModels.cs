/*
 * Contracts between App, MainWindow and the per-device model. A factory builds a model for a
 * ModelName, and the model takes the window, builds its UI, and handles the window's start,
 * messages and closing.
 */
using System;

namespace ValteLio.Models
{
    public enum ModelName
    {
        MODEL_GamingCenter
    }

    public interface IModelFactory
    {
        IModels CreateInstance(App app, ModelName name);
    }

    /// <summary>
    /// What App and MainWindow call on the model of the current device.
    /// </summary>
    public interface IModels
    {
        string windowNameOfMainWindow { get; set; }

        void LoadLanguage(String strInputLanguage = null);
        void InitReferences(MainWindow main);
        void InitAllUIContent();
        void InitUserControls();

        void DoSpecificLoadUIResource();
        void DoSpecificSourceInitialized(IntPtr hwnd);
        void DoSpecificModification();
        void DoSpecificWndProc(int msg, IntPtr wParam, IntPtr lParam);
        void DoSpecificWindowsClose();
        void DoSpecificWhenPushTaskBarOrDirectlyExecute();
    }
}
