using System;
using System.IO;
using Symphony.Conductor.Model;
using Symphony.Conductor.Static;
using Symphony.Conductor.Utility;
using Symphony.Core;
using Synergex.SynergyDE;
using Synergex.SynergyDE.IOExtensions;

namespace Symphony.Conductor.DataIO
{
    // Class used to provide a thin layer between a Synergy file and Symphony activity
    //
    // Remember that everything in this class MUST be thread safe as this class will
    // get run on the BackgroundDispatcher's thread.
    public partial class FileIO : IDisposable
    {
        #region Private Members

        protected string mFileName;
        protected FileOpenMode mOpenMode;
        protected long mRecordSize;
        private int mChannel = 0;
        private FileAccessResults mAccessResult;
        private bool mHookIsSet = false;
        private Type mHookType;
        private object mHookInstance;
        private BackgroundDispatcher mDispatcher;
        private bool mForceFullKeyRead;
        private bool mDoneThreadInit;
        private bool mCancelLockProcessing;
        private int mLastSynergyError;

        private readonly FileStructure file_structure = new FileStructure();

        private sealed class FileStructure
        {
            // kno is the key defined in chref method call and this contained in ForceKeyLength property in this case
            public sbyte mKeyReference;
            /// <summary>
            /// Zero means no forced length, so FindRecord uses the length of the key value it was
            /// given.
            /// </summary>
            public short mForceKeyLength;
            // this is the pointer to this structure
            public int mStructurePnt;
            public sbyte mLockFlag;
            /// <summary>
            /// Starts as 255 spaces; FindRecord replaces it with the caller's key value.
            /// </summary>
            public string mKeyValue = new string(' ', 255);
            // this is set by find record and then ReadRecord(dataobject,int)
            public int mRecordNumber;
            public short mKeyValueLength;
            public string mGlobalRFA = new string(' ', 10);
        }

        private enum fileAccessMode
        {
            FindFirstRecord = 0,
            FindRecord = 1,
            FindLastRecord = 2,
            ReadFirstRecord = 3,
            ReadRecord = 4,
            ReadRecordWithGRFA = 5,
            ReadNextRecord = 6,
            ReadPreviousRecord = 7,
            ReadLastRecord = 8,
            CreateRecord = 9,
            UpdateRecord = 10,
            DeleteRecord = 11,
            WritesRecord = 12,
        }

        #endregion

        #region Events and delegates

        public delegate void RecordLockedEventHandler(ref FileIO sender);

        public event RecordLockedEventHandler RecordLocked;

        #endregion

        #region Construction and cleanup

        public FileIO(int recordSize)
        {
            mDoneThreadInit = false;
            // Every instance gets its own dispatcher, and all channel work for it runs on that
            // dispatcher's thread.
            mDispatcher = BackgroundDispatcher.AllocateDispatcher();
            file_structure.mKeyReference = 0;
            mRecordSize = recordSize;
            file_structure.mStructurePnt = 0;
        }

        private void doDispatcherClosing(object sender)
        {
            // The close is dispatched and waited on, then the dispatcher is released.
            CloseChannel();
        }

        public void Dispose()
        {
            // The finalizer must not close and release a second time
            GC.SuppressFinalize(this);
            // A null dispatcher means CloseChannel has already closed the file and released the
            // dispatcher.
            if (mDispatcher == null)
                return;
            try
            {
                var disposableDispatcher = mDispatcher;
                // Field values are copied into the closure now, so the queued close never reads
                // this instance's fields, which may be changed or gone by the time it runs.
                mDispatcher.Dispatch(bakeDoCloseChannel(mChannel, file_structure.mStructurePnt, mHookInstance, mDoneThreadInit))
                    .ContinueWith(task => BackgroundDispatcher.DeallocateDispatcher(disposableDispatcher));
            }
            catch (Exception ex)
            {
                DebugView.WriteException(ex);
            }
        }

        ~FileIO()
        {
            // Same teardown as Dispose, for instances that were never disposed; a null dispatcher
            // means CloseChannel already ran.
            if (mDispatcher == null)
                return;
            try
            {
                var disposableDispatcher = mDispatcher;
                mDispatcher.Dispatch(bakeDoCloseChannel(mChannel, file_structure.mStructurePnt, mHookInstance, mDoneThreadInit))
                    .ContinueWith(task => BackgroundDispatcher.DeallocateDispatcher(disposableDispatcher));
            }
            catch (Exception ex)
            {
                DebugView.WriteException(ex);
            }
        }

        #endregion

        #region Properties

        public short ForceKeyLength
        {
            get { return file_structure.mForceKeyLength; }
            set { file_structure.mForceKeyLength = value; }
        }

        public bool ForceFullKeyRead
        {
            get { return mForceFullKeyRead; }
            set { mForceFullKeyRead = value; }
        }

        public short KeyReference
        {
            get { return file_structure.mKeyReference; }
            // The short is narrowed to sbyte, so values outside -128 to 127 wrap, e.g. 200 becomes
            // -56.
            set { file_structure.mKeyReference = (sbyte)value; }
        }

        public int NumberOfRecords
        {
            get { return makeISINFOCall("NUMRECS", 0, 0); }
        }

        public int SizeOfRecord
        {
            get { return makeISINFOCall("SIZE", 0, 0); }
        }

        public int NumberOfKeys
        {
            get { return makeISINFOCall("NUMKEYS", 0, 0); }
        }

        public int KeyPosition(int keyNumber)
        {
            return makeISINFOCall("KPOSITION", keyNumber, 0);
        }

        public int KeyLength(int keyNumber)
        {
            return makeISINFOCall("KEYLENGTH", keyNumber, 0);
        }

        /// <summary>
        /// Gets the file name associated with the channel. This is obtained from the ISINFO function at runtime
        /// </summary>
        public string OpenFileName
        {
            get
            {
                // Relative and sequential files ask for the file name directly; indexed modes get
                // it from ISINFO. Any other mode yields null.
                switch (mOpenMode)
                {
                    case FileOpenMode.UpdateRelative:
                    case FileOpenMode.InputRelative:
                        // Should only get callers on Synergy thread
                        return mDispatcher.Dispatch<string>(bakeGetFileName()).Result;
                    case FileOpenMode.Update:
                    case FileOpenMode.UpdateIndexed:
                    case FileOpenMode.Input:
                    case FileOpenMode.InputIndexed:
                        // Should only get callers on Synergy thread
                        return mDispatcher.Dispatch<string>(bakeGetAlphaFileInfo("FILENAME", null, 0)).Result;
                    case FileOpenMode.InputSequential:
                    case FileOpenMode.AppendSequential:
                    case FileOpenMode.OutputSequential:
                        // Should only get callers on Synergy thread
                        return mDispatcher.Dispatch<string>(bakeGetFileName()).Result;
                }
                return null;
            }
        }

        /// <summary>
        /// Obtains the key associated with the keyOfReference from the record associated with the
        /// FileIO instance.
        /// </summary>
        /// <param name="dataObject"></param>
        /// <param name="keyOfReference"></param>
        /// <returns></returns>
        public string GetKeyValue(DataObjectBase dataObject, int keyOfReference)
        {
            // Relative and sequential files have no keys, so they give an empty string; modes not
            // listed give null.
            switch (mOpenMode)
            {
                case FileOpenMode.UpdateRelative:
                case FileOpenMode.InputRelative:
                    return "";
                case FileOpenMode.Update:
                case FileOpenMode.UpdateIndexed:
                case FileOpenMode.Input:
                case FileOpenMode.InputIndexed:
                    // Should only get callers on Synergy thread
                    return mDispatcher.Dispatch<string>(bakeGetAlphaFileInfo("KEYVAL", dataObject, keyOfReference)).Result;
                case FileOpenMode.InputSequential:
                case FileOpenMode.AppendSequential:
                case FileOpenMode.OutputSequential:
                    return "";
            }
            return null;
        }

        /// <summary>
        /// Returns the directory name associated with this PHYSICAL file
        /// </summary>
        /// <returns></returns>
        public string DirectoryName
        {
            // Throws when OpenFileName is null, which happens for open modes not listed there.
            get { return new FileInfo(OpenFileName).DirectoryName; }
        }

        #endregion

        #region Private methods

        private int makeISINFOCall(string request, int keyNumber, int keySegment)
        {
            // Relative modes return -1 before the switch. InputSequential also returns -1, while
            // AppendSequential, OutputSequential and any other mode return 0.
            if (mOpenMode == FileOpenMode.UpdateRelative || mOpenMode == FileOpenMode.InputRelative)
            {
                return -1; // Relative files do not have key
            }
            switch (mOpenMode)
            {
                case FileOpenMode.Update:
                case FileOpenMode.UpdateIndexed:
                case FileOpenMode.Input:
                case FileOpenMode.InputIndexed:
                    // Should only get callers on Synergy thread
                    return mDispatcher.Dispatch<int>(bakeGetIntFileInfo(request, keyNumber, keySegment)).Result;
                case FileOpenMode.InputSequential:
                    return -1; // Sequential files do not have key
            }
            return 0;
        }

        private Func<int> bakeGetIntFileInfo(string request, int keyNumber, int keySegment)
        {
            return () => doGetIntFileInfo(request, keyNumber, keySegment);
        }

        private Func<string> bakeGetAlphaFileInfo(string request, DataObjectBase dataObject, int keyofReference)
        {
            // In lambda, must return value, not dispatcher request itself
            return () => doGetAlphaFileInfo(request, dataObject, keyofReference);
        }

        private Func<string> bakeGetFileName()
        {
            return () => doGetFileName();
        }

        //
        // Synergy call = %isinfo(KEYLENGTH)  Returns length of key number 0
        //
        private int sizeOfKey
        {
            // Should only get callers on Synergy thread
            get { return mDispatcher.Dispatch<int>(bakeGetIntFileInfo("KEYLENGTH", 0, 0)).Result; }
        }

        /// <summary>
        /// Handles any necessary cleanup of file channel and IO Hooks
        /// </summary>
        private static Action bakeDoCloseChannel(int channel, int pointer, object hookInstance, bool doneThreadInit)
        {
            // Static, and built only from its parameters, so it can run on the dispatcher thread
            // after the owning instance has been finalized.
            return () =>
            {
                try
                {
                    // Channel 0 means no channel was opened; only numbers 1 to 1024 are checked
                    // and closed.
                    if (channel > 0 && channel <= 1024)
                    {
                        // Close and hook disposal happen only when the runtime still reports the
                        // channel as open, so a channel closed earlier is not closed twice.
                        if (SysRoutines.f_chopen((NumericParam)IntegerDesc.Cnvrt(channel)) != 0)
                        {
                            // just make sure channel is closed
                            SysRoutines.ioclose(channel);

                            if (hookInstance != null)
                            {
                                ((IOHooks)hookInstance).Dispose();
                            }
                        }
                    }

                    if (pointer != 0)
                    {
                        DebugView.Write("Deleting structure at position " + pointer.ToString());
                    }
                }
                catch (Exception ex)
                {
                    DebugView.WriteException(ex);
                }
                finally
                {
                    // Clear the Thread-Safe Channel Mapping Structure when we close the last channel
                    if (ThreadSafe.ThreadHasRunOnce == true && doneThreadInit == true)
                    {
                        SysRoutines.s_server_thread_shutdown();
                        ThreadSafe.ThreadHasRunOnce = false;
                    }
                }
            };
        }

        private FileAccessResults blockAndReturnDoFileIO(fileAccessMode accessMode)
        {
            // Should only get callers on Synergy thread
            return mDispatcher.Dispatch<FileAccessResults>(bakeDoFileIO(accessMode)).Result;
        }

        private Func<FileAccessResults> bakeDoFileIO(fileAccessMode accessMode)
        {
            // In lambda, must return value, not dispatcher request itself
            return () => doFileIO(accessMode);
        }

        private void doUnlock()
        {
            SysRoutines.iounlock(mChannel);
        }

        #endregion

        #region Channel Access Methods

        /// <summary>
        /// Returns the first record in a file.
        /// </summary>
        public virtual FileAccessResults FindFirstRecord()
        {
            // Should only get callers on Synergy thread
            return blockAndReturnDoFileIO(fileAccessMode.FindFirstRecord);
        }

        /// <summary>
        /// Finds a record in a file.
        /// </summary>
        public virtual FileAccessResults FindRecord(string keyValue)
        {
            if (mOpenMode == FileOpenMode.InputRelative || mOpenMode == FileOpenMode.UpdateRelative)
            {
                return FileAccessResults.IncompatibleCallForOpenMode;
            }
            switch (mOpenMode)
            {
                case FileOpenMode.Update:
                case FileOpenMode.UpdateIndexed:
                case FileOpenMode.Input:
                case FileOpenMode.InputIndexed:
                    {
                        file_structure.mKeyValue = keyValue;
                        // A nonzero forced length overrides the real length of keyValue, so the
                        // key is matched on that many characters.
                        if (file_structure.mForceKeyLength != 0)
                        {
                            //
                            // Some key find routines require that the key length be the forced length
                            //
                            file_structure.mKeyValueLength = file_structure.mForceKeyLength;
                        }
                        else
                        {
                            //
                            // Not all keys require that the length of the key value be equal to the keysize
                            //
                            file_structure.mKeyValueLength = (short)(keyValue ?? string.Empty).Length;
                        }
                        // An empty key, with no forced length, reads the first record instead of
                        // doing a keyed find.
                        if (file_structure.mKeyValueLength != 0)
                        {
                            return blockAndReturnDoFileIO(fileAccessMode.FindRecord);
                        }
                        else
                        {
                            return blockAndReturnDoFileIO(fileAccessMode.ReadFirstRecord);
                        }
                    }
                case FileOpenMode.InputSequential:
                    {
                        return FileAccessResults.IncompatibleCallForOpenMode;
                    }
            }
            return default(FileAccessResults);
        }

        /// <summary>
        /// Finds a record in a file.
        /// </summary>
        public virtual FileAccessResults FindRecord(int recordNumber)
        {
            // Lookup by record number works only on relative files; every other mode is refused.
            switch (mOpenMode)
            {
                case FileOpenMode.InputRelative:
                case FileOpenMode.UpdateRelative:
                    {
                        // Should only get callers on Synergy thread
                        file_structure.mRecordNumber = recordNumber;
                        return blockAndReturnDoFileIO(fileAccessMode.ReadRecord);
                    }
                case FileOpenMode.Input:
                case FileOpenMode.InputIndexed:
                case FileOpenMode.Update:
                case FileOpenMode.UpdateIndexed:
                    {
                        return FileAccessResults.IncompatibleCallForOpenMode;
                    }
                case FileOpenMode.InputSequential:
                    {
                        return FileAccessResults.IncompatibleCallForOpenMode;
                    }
            }
            return default(FileAccessResults);
        }

        /// <summary>
        /// Returns the last record in a file.
        /// </summary>
        /// <returns></returns>
        public virtual FileAccessResults FindLastRecord()
        {
            // Should only get callers on Synergy thread
            return blockAndReturnDoFileIO(fileAccessMode.FindLastRecord);
        }

        /// <summary>
        /// Reads the first record from a file, and puts it in <paramref name="dataObject"/>
        /// </summary>
        /// <param name="dataObject"></param>
        public virtual FileAccessResults ReadFirstRecord(DataObjectBase dataObject)
        {
            // Should only get callers on Synergy thread
            return ReadFirstRecord(dataObject, false);
        }

        public virtual FileAccessResults ReadNextRecord(DataObjectBase dataObject)
        {
            // Should only get callers on Synergy thread
            return ReadNextRecord(dataObject, false);
        }

        public virtual FileAccessResults ReadPrevRecord(DataObjectBase dataObject)
        {
            // Should only get callers on Synergy thread
            return ReadPrevRecord(dataObject, false);
        }

        public virtual FileAccessResults ReadLastRecord(DataObjectBase dataObject)
        {
            // Should only get callers on Synergy thread
            return ReadLastRecord(dataObject, false);
        }

        public virtual FileAccessResults ReadRecord(DataObjectBase dataObject)
        {
            // Should only get callers on Synergy thread
            return ReadRecord(dataObject, false);
        }

        public virtual FileAccessResults ReadRecord(DataObjectBase dataObject, int recordNumber)
        {
            // Should only get callers on Synergy thread
            return ReadRecord(dataObject, recordNumber, false);
        }

        public virtual FileAccessResults ReadRecord(DataObjectBase dataObject, decimal recordNumber)
        {
            // Convert the decimal parameter to the int version of this call
            return ReadRecord(dataObject, (int)recordNumber, false);
        }

        /// <summary>
        /// Reads the record with the given record number.  <paramref name="dataObject"/> is populated with the record read.
        /// <see cref="FileAccessResults.LockedRecord"/> is returned if <paramref name="noLock"/> is false, and
        /// the record lock can not be obtained.
        /// </summary>
        public virtual FileAccessResults ReadRecord(DataObjectBase dataObject, decimal recordNumber, bool noLock)
        {
            // Convert the decimal parameter to the int version of this call
            return ReadRecord(dataObject, (int)recordNumber, noLock);
        }

        /// <summary>
        /// Unlocks the current record if in update mode
        /// </summary>
        /// <returns></returns>
        public virtual FileAccessResults UnlockChannel()
        {
            bool openForWrite = true;
            // Only update modes can hold record locks; in every other mode this does nothing and
            // still returns Success.
            if (mOpenMode != FileOpenMode.Update && mOpenMode != FileOpenMode.UpdateIndexed && mOpenMode != FileOpenMode.UpdateRelative)
            {
                openForWrite = false;
            }

            if (openForWrite)
            {
                mDispatcher.Dispatch(doUnlock).Wait();
            }

            return FileAccessResults.Success;
        }

        /// <summary>
        /// Closes the channel.  This is the public interface to closing a channel.
        /// </summary>
        /// <returns></returns>
        public virtual FileAccessResults CloseChannel()
        {
            // Closes the file
            mDispatcher.Dispatch(doCloseChanel).Wait();
            // After release the dispatcher is null, so a second CloseChannel before reopening
            // fails on the null dispatcher; openTheFile allocates a new one.
            BackgroundDispatcher.DeallocateDispatcher(mDispatcher);
            // released: Dispose and the finalizer have nothing left to close
            mDispatcher = null;

            return FileAccessResults.Success;
        }

        /// <summary>
        /// Opens the file.
        /// </summary>
        /// <param name="fileName"> Fully qualified name</param>
        /// <returns></returns>
        protected bool openTheFile(string fileName)
        {
            mFileName = fileName;
            mHookType = null;
            mHookInstance = null;
            mHookIsSet = false;
            // A channel closed by CloseChannel released its dispatcher
            if (mDispatcher == null)
                mDispatcher = BackgroundDispatcher.AllocateDispatcher();
            // Should only get callers on Synergy thread
            return mDispatcher.Dispatch<bool>(doOpenTheFile).Result;
        }

        /// <summary>
        /// Opens the file.
        /// </summary>
        /// <param name="fileName"> Fully qualified name</param>
        /// <param name="ioHookType"> Type of the I/O hooks to attach</param>
        /// <returns></returns>
        protected bool openTheFile(string fileName, Type ioHookType)
        {
            mFileName = fileName;
            mHookType = ioHookType;
            mHookInstance = null;
            mHookIsSet = false;
            // A channel closed by CloseChannel released its dispatcher
            if (mDispatcher == null)
                mDispatcher = BackgroundDispatcher.AllocateDispatcher();
            // Should only get callers on Synergy thread
            return mDispatcher.Dispatch<bool>(doOpenTheFile).Result;
        }

        private FileAccessResults readTheRecord(DataObjectBase dataObject, fileAccessMode accessMode)
        {
            // Should only get callers on Synergy thread
            var results = mDispatcher.Dispatch<Tuple<FileAccessResults, string>>(bakeDoReadTheRecord(dataObject, accessMode)).Result;
            // Both copies get the same string, so the object starts out unchanged. They are set
            // whatever result the read returned.
            dataObject.SynergyRecord = results.Item2;
            dataObject.OriginalSynergyRecord = results.Item2;
            return results.Item1;
        }

        private Func<Tuple<FileAccessResults, string>> bakeDoReadTheRecord(DataObjectBase dataObject, fileAccessMode accessMode)
        {
            // In lambda, must return value, not dispatcher request itself
            return () => doReadTheRecord(dataObject, accessMode);
        }

        /// <summary>
        /// Checks to see if the data is in range, if required
        /// </summary>
        /// <param name="theData"></param>
        /// <returns></returns>
        protected virtual bool checkInRange(string theData)
        {
            // By default every record passes; derived classes override this to filter.
            return true;
        }

        #endregion

        #region Public Properties

        public bool CancelLockProcessing
        {
            set { mCancelLockProcessing = value; }
        }

        public FileAccessResults IOStatus
        {
            get { return mAccessResult; }
        }

        public int LastSynergyError
        {
            get { return mLastSynergyError; }
        }

        #endregion
    }
}
