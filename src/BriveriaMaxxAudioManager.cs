/*
 * Wraps one shared MaxxAudioManager behind a flag so callers can switch the audio effect on or off
 * and pick a sound mode. InitMaxxAudioManager must succeed before the get, set and register calls
 * do anything; until then they return false without touching the manager. Init loads the library
 * and then opens the session with an empty argument, releasing the library if the second step
 * fails. DeInit closes the session, releases the library and drops the manager. Every method
 * reports failure as false and catches exceptions instead of passing them on.
 */
using System;
using System.Windows;

namespace ValteLio
{
    //Briveria define this Manager to switch between audio modes
    public class BriveriaMaxxAudioManager
    {
        public static MaxxAudioManager _maxxAudioMgr;
        /// <summary>
        /// Gates the get, set and register calls; only a successful init sets it true.
        /// </summary>
        private static bool _bIsAudioInitialized = false;

        //Init Maxxaudio preset manager
        public static bool InitMaxxAudioManager()
        {
            // Cleared first, so a failed init, including a repeat call on a working manager,
            // leaves the other calls gated off.
            _bIsAudioInitialized = false;
            if (null == _maxxAudioMgr)
            {
                //First time creating audio control object
                try
                {
                    _maxxAudioMgr = new MaxxAudioManager();
                    if (null == _maxxAudioMgr)
                    {
                        return false;
                    }
                    else
                    {
                        // The library is loaded before the session opens; if loading fails nothing
                        // is open, so the reference is simply dropped.
                        if (!_maxxAudioMgr.LoadMaxxAudioLibrary())
                        {
                            _maxxAudioMgr = null;
                            return false;
                        }

                        // The library is already loaded here, so it is released before the
                        // reference is dropped, and the next init takes the first-time branch.
                        if (!_maxxAudioMgr.InitWavesFX(""))
                        {
                            _maxxAudioMgr.ReleaseMaxxAudioLibrary();
                            _maxxAudioMgr = null;
                            return false;
                        }
                    }
                }
                catch (System.Exception)
                {
                    // The object is null here if the constructor itself threw.
                    _maxxAudioMgr?.ReleaseMaxxAudioLibrary();
                    _maxxAudioMgr = null;
                    return false;
                }
            }
            else
            {
                //Call for maxxaudio status
                try
                {
                    // With an existing manager this path reloads and opens the session again, and
                    // keeps the manager on success.
                    if (!_maxxAudioMgr.LoadMaxxAudioLibrary())
                    {
                        // The manager is kept on this failure, so the next init comes back through
                        // this branch.
                        return false;
                    }

                    if (!_maxxAudioMgr.InitWavesFX(""))
                    {
                        _maxxAudioMgr.ReleaseMaxxAudioLibrary();
                        return false;
                    }
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
            // Reached only after both load and session start succeeded on one of the two paths.
            _bIsAudioInitialized = true;
            return true;

        }
        //DeInit Maxxaudio preset manager
        public static bool DeInitMaxxAudioManager()
        {
            // Gated off before teardown, so get, set and register return false even if teardown
            // throws.
            _bIsAudioInitialized = false;
            if (null != _maxxAudioMgr)
            {
                try
                {
                     // Closes the session before releasing the library, the reverse of the init
                     // order.
                     _maxxAudioMgr.UninitWavesFX();
                    _maxxAudioMgr.ReleaseMaxxAudioLibrary();
                    _maxxAudioMgr = null;
                }
                catch (System.Exception)
                {
                    // If either call throws, the reference stays set and the next init goes
                    // through the reuse branch.
                    return false;
                }
            }

            // Also returned when no manager existed.
            return true;

        }

        //Get current audio mode
        public static bool GetMaxxAudioValue(ref bool bCurrentAudioModeisOn, ref int nCurrentSoundMode)
        {
            if (_bIsAudioInitialized)
            {
                try
                {
                    // The outputs are written one at a time, so if the second read throws, the
                    // on/off output may already be updated while false is returned.
                    bCurrentAudioModeisOn = _maxxAudioMgr.GetMaxxAudioOnOff();
                    nCurrentSoundMode = _maxxAudioMgr.GetActiveSoundMode();
                }
                catch (System.Exception)
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        //set maxxaudio mode
        public static bool SetMaxxAudioValue(bool bAudioModeisOn, int nSoundMode)
        {
            if (_bIsAudioInitialized)
            {
                try
                {
                    // The on/off state is applied before the sound mode and is not undone if
                    // setting the mode fails.
                    if (!_maxxAudioMgr.SetMaxxAudioOnOff(bAudioModeisOn))
                        return false;
                    if (!_maxxAudioMgr.SetActiveSoundMode(nSoundMode))
                        return false;
                }
                catch (System.Exception)
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        //Regsiter maxxaudio event
        public static bool RegisterChangeEvent(WAVES_CALLBACK_PRESET_CHANGED cb)
        {
            if (_bIsAudioInitialized)
            {
                try
                {
                    // False can come from the manager's own result as well as from the gate or an
                    // exception.
                    return _maxxAudioMgr.RegisterChangeEvent(cb);
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
            return false;
        }
    }
}
