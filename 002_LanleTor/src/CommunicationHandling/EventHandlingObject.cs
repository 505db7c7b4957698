/*
 * Carries one event as an EventType tag plus a string-keyed bag of values of any type. The
 * parameterless and type-only constructors start with a fresh empty dictionary. The two-argument
 * constructor keeps a reference to the caller's dictionary, so later changes made through either
 * reference are seen by both.
 */
using System;
using System.Collections.Generic;


namespace LanleTor.CommunicationHandling
{
    public class EventHandlingObject
    {
        public Dictionary<String,Object> keyValues=new Dictionary<string, object>();
        public EventHandlingObject()
        {

        }

        /// <summary>
        /// The parameterless constructor leaves this unset, so it holds the enum's zero value,
        /// getcorrdinates.
        /// </summary>
        public EventType eventType;

        public EventHandlingObject(EventType type)
        {
            eventType = type;
        }
        public EventHandlingObject(EventType type,Dictionary<string,Object> dict)
        {
            eventType = type;
            // Replaces the default dictionary with the caller's one; passing null leaves keyValues
            // null, so any later lookup throws.
            keyValues = dict;
        }
        public enum EventType
        {
            getcorrdinates,
            setcoordinates,
            downloadinfo,
            settab,
            closetab,
            initdata,
            visibility,
            newtab,
            bringtofront,
            bringtoback,
            forward,
            back,
            stop,
            reload,
            home,
            load,
            downloadalaram,
            downloaddeleted,
            downloadadded,
            downloadcanceled,
            setFullScreen,
            closeProgram,
            setProxy,
            removeProxy,
            messageBox,
            tabTextChanged,
            ProcessTabClose,
            addressUrlChanged,
            getFormsHandle,
            enableTopMost,
            disableTopMost,
            loadingstate,
            refreshSizeTime,
            whitelist,
            setBankingMode,
            resetWhiteList,
            whiteListAndFavorite,
            setblankbrowser,
            newtabwithwpfnotification,
			print,
            SETTINGSCHANGED,
            activate_serveroptions,
        }
    }
}
