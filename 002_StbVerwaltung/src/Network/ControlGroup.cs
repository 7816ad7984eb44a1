/*
 * Sends one parsed program set to every set-top box in a group and collects one result per box, in
 * group order. SendProgram parses the OT2 strings once through cData; if parsing throws, each box
 * gets an error result with the exception text and ControlStb.SendProgram is not called. Otherwise
 * the data is expanded once and each box's ControlStb sends its own JData built from it.
 */
using System;
using System.Collections.Generic;
using StbVerwaltung.DatenJson;
using StbVerwaltung.DatenObelisk;
using StbVerwaltung.DatenStb;
using StbVerwaltung.Message;

namespace StbVerwaltung.Network
{
    public class ControlGroup
    {
        private List<Group> stbGroupList;

        /// <summary>
        /// The caller's list is stored by reference, so later changes to it affect which boxes a
        /// send reaches.
        /// </summary>
        public ControlGroup(List<Group> tempStbGroupList)
        {
            stbGroupList = tempStbGroupList;
        }

        public List<ResultObj> SendProgram(List<string> ot2StringList)
        {
            cData cData = new cData();
            var retVal = new List<ResultObj>();
            try
            {
                cData.GetOT2(ot2StringList);
            }
            catch (Exception e)
            {
                // Even on a parse failure the result list matches the group one-to-one, so callers
                // can pair results with boxes by index.
                for (int i = 0; i < stbGroupList.Count; i++)
                {
                    var contStb = new ControlStb(stbGroupList[i]);
                    var newObj = new ResultObj(SourceType.OT2);
                    newObj.device = stbGroupList[i];
                    newObj.AddMessage(
                        new ResultMessage(e.Message, 0, MType.Error),
                        StbVerwaltung.Message.Logger.eLoggingType.ERROR);
                    retVal.Add(newObj);
                }
                return retVal;
            }

            // Expansion runs once; every box gets its own JData, because SendProgram adds the
            // override names to its programs.
            cData.Expand();
            for (int i = 0; i < stbGroupList.Count; i++)
            {
                JData jData = new JData(cData);
                var contStb = new ControlStb(stbGroupList[i]);
                var newObj = contStb.SendProgram(jData);
                retVal.Add(newObj);
            }

            return retVal;
        }
    }
}
