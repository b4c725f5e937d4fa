/*
 * Maps error mnemonic strings to readable message text. The table is built lazily on the first
 * GetErrorText call, under a static lock, so it is created once. Later calls only read it. Entries
 * are added section by section, and some keys are then reassigned through the indexer, so for any
 * key the last assignment is the text returned. A mnemonic missing from the table yields a fixed
 * placeholder message rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Runtime.InteropServices;

namespace Symphony.Harmony.Exps
{
    public static class ExceptionCollection
    {
        #region member data

        /// <summary>
        /// Null until the first lookup builds it; after that it is shared by all callers.
        /// </summary>
        static Dictionary<String, String> mErrorDictionary;
        /// <summary>
        /// Guards the null check and build of mErrorDictionary so two threads cannot both create
        /// it.
        /// </summary>
        static readonly Object mDictionaryLock = new Object();

        #endregion
        #region Public routines

        /// <summary>
        /// Makes sure the table exists, then looks the mnemonic up. Matching is ordinal and
        /// case-sensitive, as the dictionary is created without a comparer.
        /// </summary>
        public static String GetErrorText([In] String errorMnemonic)
        {
            // The check and build happen together inside the lock; a second thread waits here and
            // then finds the dictionary already set.
            lock (mDictionaryLock)
            {
                if (mErrorDictionary == null)
                    createDictionary();
            }

            String lResultString;

            // A null mnemonic makes TryGetValue throw ArgumentNullException instead of returning
            // the placeholder.
            if (mErrorDictionary.TryGetValue(errorMnemonic, out lResultString))
                return lResultString;
            else
                return ("**Exception not found**");
        }

        #endregion
        #region Private routines

        /// <summary>
        /// Runs only from GetErrorText while mDictionaryLock is held.
        /// </summary>
        private static void createDictionary()
        {
            mErrorDictionary = new Dictionary<String, String>();
            try
            {
                // Locks the new dictionary itself for the whole fill; released in the finally
                // block.
                Monitor.Enter(mErrorDictionary);

                #region Local Data Engine
                mErrorDictionary.Add("HARMONY-NOTSERVER", "No Symphony Bridge Server can be located.");
                mErrorDictionary.Add("HARMONY-DMFNOTFOUND", "Structure based field mapping routine can not be found for table.");
                mErrorDictionary.Add("HARMONY-METHNOEXEC", "Table mapping Method cannot be found.");
                mErrorDictionary.Add("HARMONY-SELFLDNOTFND", "Field defined within the column selection list is not found/valid.");
                mErrorDictionary.Add("HARMONY-TMCNOTFOUND", "Table mapping class can not be found.");
                mErrorDictionary.Add("HARMONY-ORDFLDNOTFND", "Field defined within the order by list is not found/valid.");
                mErrorDictionary.Add("HARMONY-METHNOTFOUND", "The method cannot be found.");
                mErrorDictionary.Add("HARMONY-NOBINDVARS", "Not enough binding variables assigned to the command.");

                mErrorDictionary.Add("HARMONY-NULLDATAOBJECT", "host data object can not be null.");

                // The indexer replaces the text for an existing key instead of throwing. Calling
                // Add with a key already present throws, and the empty catch would then stop every
                // later entry from being added.
                mErrorDictionary["HARMONY-NULLDATAOBJECT"] = "Null Data Object argument supplied.";
                mErrorDictionary.Add("HARMONY-NOTPROCCMD", "Command provided is not a Stored Procedure operation.");
                mErrorDictionary.Add("HARMONY-NOTDELCMD", "Command provided is not a delete operation.");
                mErrorDictionary.Add("HARMONY-NOTINSCMD", "Command provided is not an insert operation.");
                mErrorDictionary.Add("HARMONY-NOTSELCMD", "Command provided is not a select operation.");
                mErrorDictionary.Add("HARMONY-NOTUPDCMD", "Command provided is not an update operation.");
                #endregion
                #region Remote Data Enginge
                mErrorDictionary.Add("HARMONY-INVALIDONLOCAL", "Invalid call for local data access, use Execute() method.");
                mErrorDictionary.Add("HARMONY-INVALIDONREMOTE", "Invalid call for remote data access, use ExecuteAsync() method.");
                // METHNOEXEC is reassigned twice in a row; only the second text, about
                // MethodSecurity, is ever returned.
                mErrorDictionary["HARMONY-METHNOEXEC"] = "Method cannot be found.";
                mErrorDictionary["HARMONY-METHNOEXEC"] = "Method cannot be executed, must be marked {MethodSecurity(true)}.";
                mErrorDictionary["HARMONY-INVALIDONREMOTE"] = "Invalid call for Remote data access.";
                // This is the final text for HARMONY-NULLDATAOBJECT, replacing both earlier ones.
                mErrorDictionary["HARMONY-NULLDATAOBJECT"] = "Null Data Object argument suppied.";
                mErrorDictionary["HARMONY-NOTSELCMD"] = "Command provided is not a SELECT operation.";

                mErrorDictionary.Add("HARMONY-NOFLDDEF", "No selection fields have been defined.");
                mErrorDictionary.Add("HARMONY-TBLFILENOTDEF", "Table or file name is not defined or cannot be determined.");
                mErrorDictionary.Add("HARMONY-TMMNOTFOUND", "Table mapping method can not be found.");
                #endregion
                #region Static data engine
                // Both of these keys already exist, so they are assigned by indexer. The
                // RunDataSelect() text is the final one for INVALIDONREMOTE.
                mErrorDictionary["HARMONY-INVALIDONLOCAL"] = "Invalid call for local data access, use Execute() method.";
                mErrorDictionary["HARMONY-INVALIDONREMOTE"] = "Invalid call for remote data access, use RunDataSelect() static method.";
                mErrorDictionary.Add("HARMONY:FILENOTFND", "File not found.");
                mErrorDictionary.Add("HARMONY-NODATACON", "No data connetion model specified, use SYNLOCAL: or SYNREMOTE:.");
                mErrorDictionary.Add("HARMONY-INVCONSTRING", "Invalid connection string.");
                mErrorDictionary.Add("HARMONY-NOIOHOOK", "No IOHook class can be located.");
                #endregion
                #region Harmony
                mErrorDictionary.Add("HARMONY-INVPARAMDICT", "Invalid parameter dictionary.");
                #endregion
                mErrorDictionary.Add("HARMONY-NOCATALOGQUERY", "Symphony Bridge not configured to query catalouge informmation.");
                // These three texts end with " : ", so what a lookup returns is a prefix for
                // further detail.
                mErrorDictionary.Add("HARMONY-BADCOLREQ", "Problem accessing column information : ");
                mErrorDictionary.Add("HARMONY-BADROUTINEREQ", "Problem accessing routine information : ");
                mErrorDictionary.Add("HARMONY-BADPARAMREQ", "Problem accessing parameter information : ");

                mErrorDictionary["HARMONY-BADPARAMREQ"] = "Problem accessing parameter information : ";
                mErrorDictionary.Add("HARMONY-HTTPRESPONSE", "HTTP Status reposnse from client");
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs whether or not the fill threw, so the lock taken on the dictionary is
                // always released.
                Monitor.Exit(mErrorDictionary);
            }
        }
        #endregion
    }

}
