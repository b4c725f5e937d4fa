using System;
using Symphony.Conductor.Model;
using Symphony.Conductor.Static;
using Synergex.SynergyDE;

namespace Symphony.Conductor.DataIO
{
    // The Synergy half of FileIO: the public methods block on the dispatcher, the do... methods
    // run on the BackgroundDispatcher's thread and talk to the Synergy channel.
    public partial class FileIO
    {
        #region Private Members

        // Synergy open mode of each FileOpenMode, in the order of the enumeration
        private static readonly string[] sOpenModes = { "I:I", "U:I", "I:I", "U:I", "I", "O", "A", "I:R", "U:R" };

        #endregion

        #region Record Access Methods

        public virtual FileAccessResults ReadFirstRecord(DataObjectBase dataObject, bool noLock)
        {
            // Should only get callers on Synergy thread
            return readTheRecord(dataObject, noLock, fileAccessMode.ReadFirstRecord);
        }

        public virtual FileAccessResults ReadNextRecord(DataObjectBase dataObject, bool noLock)
        {
            // Should only get callers on Synergy thread
            return readTheRecord(dataObject, noLock, fileAccessMode.ReadNextRecord);
        }

        public virtual FileAccessResults ReadPrevRecord(DataObjectBase dataObject, bool noLock)
        {
            // Should only get callers on Synergy thread
            return readTheRecord(dataObject, noLock, fileAccessMode.ReadPreviousRecord);
        }

        public virtual FileAccessResults ReadLastRecord(DataObjectBase dataObject, bool noLock)
        {
            // Should only get callers on Synergy thread
            return readTheRecord(dataObject, noLock, fileAccessMode.ReadLastRecord);
        }

        /// <summary>
        /// Reads the record with the key given to FindRecord, or the record number given to a relative file.
        /// </summary>
        public virtual FileAccessResults ReadRecord(DataObjectBase dataObject, bool noLock)
        {
            // Should only get callers on Synergy thread
            return readTheRecord(dataObject, noLock, fileAccessMode.ReadRecord);
        }

        /// <summary>
        /// The record number stays in file_structure, so a later ReadRecord without a number on a
        /// relative file reads the same record again.
        /// </summary>
        public virtual FileAccessResults ReadRecord(DataObjectBase dataObject, int recordNumber, bool noLock)
        {
            file_structure.mRecordNumber = recordNumber;
            return readTheRecord(dataObject, noLock, fileAccessMode.ReadRecord);
        }

        /// <summary>
        /// Adds the record held by <paramref name="dataObject"/> to the file.
        /// </summary>
        public virtual FileAccessResults CreateRecord(DataObjectBase dataObject)
        {
            return writeTheRecord(dataObject, fileAccessMode.CreateRecord);
        }

        /// <summary>
        /// Rewrites the record <paramref name="dataObject"/> was read from.  <see cref="FileAccessResults.RecordDataNotSame"/>
        /// is returned if the record in the file has changed since it was read.
        /// </summary>
        public virtual FileAccessResults UpdateRecord(DataObjectBase dataObject)
        {
            return writeTheRecord(dataObject, fileAccessMode.UpdateRecord);
        }

        /// <summary>
        /// Deletes the current (locked) record.
        /// </summary>
        public virtual FileAccessResults DeleteRecord()
        {
            // Should only get callers on Synergy thread
            return blockAndReturnDoFileIO(fileAccessMode.DeleteRecord);
        }

        /// <summary>
        /// Writes the record held by <paramref name="dataObject"/> to a sequential file.
        /// </summary>
        public virtual FileAccessResults WritesRecord(DataObjectBase dataObject)
        {
            return writeTheRecord(dataObject, fileAccessMode.WritesRecord);
        }

        private FileAccessResults readTheRecord(DataObjectBase dataObject, bool noLock, fileAccessMode accessMode)
        {
            // The flag is 0 for no lock and 1 for lock. It stays set after this call, so
            // ioQualifier applies it to every later operation, including DeleteRecord.
            file_structure.mLockFlag = (sbyte)(noLock ? 0 : 1);
            return readTheRecord(dataObject, accessMode);
        }

        private FileAccessResults writeTheRecord(DataObjectBase dataObject, fileAccessMode accessMode)
        {
            // Should only get callers on Synergy thread
            FileAccessResults result = mDispatcher.Dispatch<FileAccessResults>(() => doWriteTheRecord(dataObject, accessMode)).Result;
            // OriginalSynergyRecord is what the next UpdateRecord compares against; a WritesRecord
            // call leaves it unchanged.
            if (result == FileAccessResults.Success && accessMode != fileAccessMode.WritesRecord)
            {
                // The file now holds the data object's record
                dataObject.OriginalSynergyRecord = dataObject.SynergyRecord;
            }
            return result;
        }

        #endregion

        #region Synergy Thread Methods

        private int doGetIntFileInfo(string request, int keyNumber, int keySegment)
        {
            return SysRoutines.f_isinfo(IntegerDesc.Cnvrt(mChannel), request, IntegerDesc.Cnvrt(keyNumber), IntegerDesc.Cnvrt(keySegment));
        }

        private string doGetAlphaFileInfo(string request, DataObjectBase dataObject, int keyOfReference)
        {
            // KEYVAL is taken from the data object's record through f_keyval, because f_isinfoa is
            // not used for it.
            if (request == "KEYVAL")
            {
                return SysRoutines.f_keyval(IntegerDesc.Cnvrt(mChannel), dataObject.SynergyRecord, IntegerDesc.Cnvrt(keyOfReference), VariantDesc.notPassedAlpha).ToString();
            }
            return SysRoutines.f_atrim(SysRoutines.f_isinfoa(IntegerDesc.Cnvrt(mChannel), request, VariantDesc.notPassedDecimal, VariantDesc.notPassedDecimal)).ToString();
        }

        private string doGetFileName()
        {
            AlphaDesc fileName = new AlphaDesc(255);
            SysRoutines.s_filnm(IntegerDesc.Cnvrt(mChannel), fileName, VariantDesc.notPassedDecimal);
            // Trailing blanks of the fixed 255-character buffer are trimmed off.
            return SysRoutines.f_atrim(fileName).ToString();
        }

        private bool doOpenTheFile()
        {
            // Set up the Thread-Safe Channel Mapping Structure if the dispatcher thread has not
            if (ThreadSafe.ThreadHasRunOnce == false)
            {
                SysRoutines.s_server_thread_init();
                ThreadSafe.ThreadHasRunOnce = true;
                // mDoneThreadInit records that this instance ran the thread init, and the value is
                // handed to the close routine.
                mDoneThreadInit = true;
            }

            int channel = 0;
            // sOpenModes is indexed by the numeric value of mOpenMode, so the array must follow
            // the order of FileOpenMode. When the open fails, mChannel stays unchanged and the
            // status is kept by ioResult.
            if (ioResult(SysRoutines.ioopen(IntegerDesc.WrapDesc(ref channel), sOpenModes[(int)mOpenMode], mFileName, ioQualifier().SetRecsiz((int)mRecordSize))) != FileAccessResults.Success)
            {
                return false;
            }
            // The channel is stored only after a successful open.
            mChannel = channel;

            // Attach the I/O hooks class, it is built for the channel
            if (mHookType != null)
            {
                // The hook type needs a constructor that takes the channel number as an int.
                mHookInstance = Activator.CreateInstance(mHookType, mChannel);
                mHookIsSet = true;
            }
            return true;
        }

        private void doCloseChanel()
        {
            // bakeDoCloseChannel returns a delegate, and it runs at once; the fields are cleared
            // only after it has run.
            bakeDoCloseChannel(mChannel, file_structure.mStructurePnt, mHookInstance, mDoneThreadInit)();
            mChannel = 0;
            mHookInstance = null;
            mHookIsSet = false;
        }

        private FileAccessResults doFileIO(fileAccessMode accessMode)
        {
            switch (accessMode)
            {
                case fileAccessMode.FindFirstRecord:
                case fileAccessMode.ReadFirstRecord:
                    // Both FindFirst and ReadFirst only position here, using a zero-length key; no
                    // record data is read.
                    return ioResult(SysRoutines.iofind(mChannel, new AlphaDesc(0), ioQualifier()));
                case fileAccessMode.FindRecord:
                    return ioResult(SysRoutines.iofind(mChannel, keyValue(), ioQualifier().SetMatch(1)));
                case fileAccessMode.FindLastRecord:
                    return ioResult(SysRoutines.iofind(mChannel, new AlphaDesc(0), ioQualifier().SetReverse(1)));
                case fileAccessMode.ReadRecord:
                    // Find a record of a relative file: read it without a lock
                    return ioResult(SysRoutines.ioread(mChannel, new AlphaDesc((int)mRecordSize), IntegerDesc.Cnvrt(file_structure.mRecordNumber), ioQualifier().SetLock(0)));
                case fileAccessMode.DeleteRecord:
                    return ioResult(SysRoutines.iodelete(mChannel, ioQualifier()));
            }
            // Modes that are not listed here never touch the channel, and they leave mAccessResult
            // and mLastSynergyError as they were.
            return FileAccessResults.IncompatibleCallForOpenMode;
        }

        private Tuple<FileAccessResults, string> doReadTheRecord(DataObjectBase dataObject, fileAccessMode accessMode)
        {
            AlphaDesc record = new AlphaDesc((int)mRecordSize);
            // The buffer starts from the last known RFA and receives the RFA of the record that is
            // read.
            AlphaDesc rfa = AlphaDesc.Cnvrt(file_structure.mGlobalRFA);
            FileAccessResults result;
            // A local is needed because the event takes its argument by ref, and "this" cannot be
            // passed by ref in a class.
            FileIO me = this;

            // While the record is locked let the RecordLocked handlers wait, or cancel
            mCancelLockProcessing = false;
            while (true)
            {
                result = ioResult(doReadRecord(dataObject, accessMode, record, ioQualifier().SetGetRfa(rfa)));
                if (result != FileAccessResults.RecordIsLocked || RecordLocked == null)
                {
                    break;
                }
                RecordLocked(ref me);
                if (mCancelLockProcessing)
                {
                    break;
                }
            }

            // A record outside the range checked by checkInRange is reported as end of file, and
            // mAccessResult is set to match.
            if (result == FileAccessResults.Success && !checkInRange(record.ToString()))
            {
                result = mAccessResult = FileAccessResults.EndOFDataFile;
            }
            if (result != FileAccessResults.Success)
            {
                // On failure the data object keeps its current record and the stored RFA is left
                // unchanged.
                return Tuple.Create(result, dataObject.SynergyRecord);
            }

            // The RFA is saved on the data object too, because UpdateRecord reads the record again
            // through the data object's GlobalRFA.
            file_structure.mGlobalRFA = rfa.ToString();
            dataObject.GlobalRFA = rfa;
            return Tuple.Create(result, record.ToString());
        }

        private int doReadRecord(DataObjectBase dataObject, fileAccessMode accessMode, AlphaDesc record, SysRoutines.SynIoQual qualifier)
        {
            switch (accessMode)
            {
                case fileAccessMode.ReadFirstRecord:
                    return SysRoutines.ioread(mChannel, record, new AlphaDesc(0), qualifier);
                case fileAccessMode.ReadLastRecord:
                    return SysRoutines.ioread(mChannel, record, new AlphaDesc(0), qualifier.SetReverse(1));
                case fileAccessMode.ReadNextRecord:
                    return SysRoutines.ioreads(mChannel, record, qualifier);
                case fileAccessMode.ReadPreviousRecord:
                    return SysRoutines.ioreads(mChannel, record, qualifier.SetReverse(1));
                case fileAccessMode.ReadRecordWithGRFA:
                    return SysRoutines.ioread(mChannel, record, new AlphaDesc(0), qualifier.SetRfa(dataObject.GlobalRFA));
            }
            // Any other mode reads by record number for a relative file, and by the FindRecord key
            // otherwise.
            if (mOpenMode == FileOpenMode.InputRelative || mOpenMode == FileOpenMode.UpdateRelative)
            {
                return SysRoutines.ioread(mChannel, record, IntegerDesc.Cnvrt(file_structure.mRecordNumber), qualifier);
            }
            return SysRoutines.ioread(mChannel, record, keyValue(), qualifier.SetMatch(1));
        }

        private FileAccessResults doWriteTheRecord(DataObjectBase dataObject, fileAccessMode accessMode)
        {
            AlphaDesc record = new AlphaDesc((int)mRecordSize);
            record.Store(dataObject.SynergyRecord);
            switch (accessMode)
            {
                case fileAccessMode.CreateRecord:
                    AlphaDesc rfa = AlphaDesc.Cnvrt(file_structure.mGlobalRFA);
                    if (ioResult(SysRoutines.iostore(mChannel, record, ioQualifier().SetGetRfa(rfa))) == FileAccessResults.Success)
                    {
                        dataObject.GlobalRFA = rfa;
                    }
                    // mAccessResult holds the store status; the RFA is only kept when the store
                    // succeeds.
                    return mAccessResult;
                case fileAccessMode.UpdateRecord:
                    // Lock the record the data object was read from again, and check nobody changed it since
                    file_structure.mLockFlag = 1;
                    // This read replaces the stored RFA, and it calls the RecordLocked handlers if
                    // another user holds the lock. mLockFlag also stays at 1 after the update.
                    Tuple<FileAccessResults, string> current = doReadTheRecord(dataObject, fileAccessMode.ReadRecordWithGRFA);
                    if (current.Item1 != FileAccessResults.Success)
                    {
                        return current.Item1;
                    }
                    // The whole record text is compared. On a mismatch the lock is released and
                    // nothing is written.
                    if (current.Item2 != dataObject.OriginalSynergyRecord)
                    {
                        doUnlock();
                        return mAccessResult = FileAccessResults.RecordDataNotSame;
                    }
                    return ioResult(SysRoutines.iowrite(mChannel, record, ioQualifier()));
            }
            // Every mode other than create or update is written sequentially.
            return ioResult(SysRoutines.iowrites(mChannel, record, ioQualifier()));
        }

        // The key given to FindRecord, at its forced length or, for ForceFullKeyRead, the full key length
        private AlphaDesc keyValue()
        {
            // For a full key read the length comes from the key of reference's KEYLENGTH, taken
            // with key segment 0.
            AlphaDesc key = new AlphaDesc(mForceFullKeyRead ? doGetIntFileInfo("KEYLENGTH", file_structure.mKeyReference, 0) : file_structure.mKeyValueLength);
            key.Store(file_structure.mKeyValue);
            return key;
        }

        // Every error comes back as the status, on the key of reference, locking as the last read asked
        private SysRoutines.SynIoQual ioQualifier()
        {
            return new SysRoutines.SynIoQual().SetIoErrorList(new short[] { -1 }).SetKeynum(file_structure.mKeyReference).SetLock(file_structure.mLockFlag);
        }

        // Keep the Synergy status and translate it to the standardized access result
        private FileAccessResults ioResult(int status)
        {
            // The raw status is kept even when it is mapped to UnknownError, so callers can still
            // see the real code.
            mLastSynergyError = status;
            switch (status)
            {
                case SysRoutines.SynIo.NORMAL: mAccessResult = FileAccessResults.Success; break;
                case SysRoutines.SynIo.EOF: mAccessResult = FileAccessResults.EndOFDataFile; break;
                case 40: mAccessResult = FileAccessResults.RecordIsLocked; break;
                case 53: mAccessResult = FileAccessResults.RecordNotFound; break;
                case 54: mAccessResult = FileAccessResults.DuplicateKeyEncountered; break;
                case 64: mAccessResult = FileAccessResults.NoCurrentRecordLocked; break;
                default: mAccessResult = FileAccessResults.UnknownError; break;
            }
            return mAccessResult;
        }

        #endregion
    }
}
