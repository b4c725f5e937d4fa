/*
 * Gates connections and data requests through a pluggable validator class, whose type name is read
 * from a logical and which is created by reflection through its parameterless constructor.
 * AuthenticateConnection calls the class's ValidateUser method. When running as server with no
 * credentials supplied, it first loads them from an indexed auth file, keyed by the connection
 * Guid. After a successful check with caller-supplied credentials it stores them there, encrypted
 * when mSSLInstalled is set. The request methods pass stored procedure, select, insert, update and
 * delete requests to ValidateRequest, and return an empty string to allow and a message to refuse.
 * The nested buffer classes lay Synergy descriptors over explicitly laid-out structs, so file
 * records and lengths share memory.
 */
using Symphony.Conductor.Static;
using Symphony.Harmony.Security;
using Symphony.Harmony.Types;
using Synergex.SynergyDE;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using _NS_SymphonyHarmony;

namespace Symphony.Harmony.Server
{
    public partial class Authentication
    {
       /// <summary>
       /// Validator instance created once in the constructor; it is the target of every reflective
       /// ValidateUser and ValidateRequest call.
       /// </summary>
       object mClassInstance;
       /// <summary>
       /// Reflection view of the validator type. Only methods the type declares itself are searched
       /// by name, so inherited ValidateUser or ValidateRequest methods are not found.
       /// </summary>
       TypeInfo mClassTypeInfo;
       /// <summary>
       /// Chooses between encrypting stored credentials with the key in _passValue and keeping them
       /// as plain text in the record; the constructor sets it false.
       /// </summary>
       bool mSSLInstalled;
       /// <summary>
       /// Becomes true only after the validator instance exists. While false, every Authenticate
       /// method skips validation and returns an empty string.
       /// </summary>
       bool mAuthenticationEnabled;

        /// <summary>
        /// Clears the enabled flag; its three arguments are not used. The constructor calls it
        /// first, so the flag is true only once a validator has been created.
        /// </summary>
        public void Reset(int pos, int len, int flg)
        {
            mAuthenticationEnabled = false;
        }

        /// <summary>
        /// An unset logical leaves authentication off. Otherwise the name goes to Type.GetType,
        /// which without assembly qualification searches only the calling assembly and mscorlib,
        /// and the first non-static constructor taking no parameters is invoked.
        /// </summary>
        public Authentication()
        {
            int logLength = 0;
            LogRecord logRecord = default(LogRecord);
            // The log buffer is a descriptor over the local logRecord, so it is valid only while
            // this constructor runs.
            LogContext logContext = new LogContext(ref logRecord);
            AlphaDesc _logValue = logContext.Buffer.logValue;

            Reset(0, 24, 3);
            // s_getlog writes the translated value into _logValue and its length into logLength; a
            // length of 0 means the logical has no value.
            SysRoutines.s_getlog(Literals.AlphaLiteral134, _logValue, IntegerDesc.WrapDesc(ref logLength));
            mSSLInstalled = false;
            if (logLength != 0)
            {

                // Only the first logLength characters form the type name, dropping the padding of
                // the 255-byte buffer. An unknown name yields null, and the call on it inside the
                // try then fails into the same catch.
                Type myType = Type.GetType(_logValue.RelRange(1, logLength).ToString());
                try
                {
                    mClassTypeInfo = myType.GetTypeInfo();
                    // First throws when the type has no instance constructor without parameters,
                    // which also ends in the catch.
                    ConstructorInfo classConstructor = mClassTypeInfo.DeclaredConstructors.First(constructor => !constructor.IsStatic && constructor.GetParameters().Length == 0);
                    mClassInstance = classConstructor.Invoke(new object[] { });
                    mAuthenticationEnabled = true;
                }
                catch (Exception ex)
                {
                    // Any lookup or construction failure is rethrown as HARMONY-AUTHFAIL. A
                    // logical that is set but unusable therefore prevents construction instead of
                    // leaving authentication off.
                    throw new DataException("HARMONY-AUTHFAIL", "Unable to assign authentication class: " + ex.Message);
                }                        
            }
        }
        public bool AuthenticationEnabled
        {
            get
            {
                return mAuthenticationEnabled;
            }
        }

        /// <summary>
        /// Returns an empty string when the connection is accepted or authentication is off,
        /// otherwise a message. The three strings are ref because the server may replace them with
        /// stored values, and on exit username and password are rebuilt from fill characters at
        /// their recorded lengths.
        /// </summary>
        public string AuthenticateConnection(ref string username, ref string password, ref string authToken, Guid token)
        {
            int passLength = 0;
            AuthRecord authRecord = default(AuthRecord);
            // Every descriptor in authContext points into the local authRecord, so authInfo,
            // _passValue and tmpAlpha share its 1112 bytes and are valid only for this call.
            // Length writes through authInfo's integer descriptors show up in authRecord.authInfo,
            // because both use offsets 138, 242 and 746.
            AuthContext authContext = new AuthContext(ref authRecord);
            AuthInfoRecord authInfo = authContext.authInfo;
            AlphaDesc _passValue = authContext.PassData.passValue;
            AlphaDesc tmpAlpha = authContext.TempData.tmpAlpha;

            int       securityResult = 1;
            int       returnIo = new int();
            // Both qualifiers carry an I/O error list, so open, read and store failures come back
            // as a status that is compared with SynIo.NORMAL.
            SysRoutines.SynIoQual ioqualExclIfNotExists = new SysRoutines.SynIoQual().SetIoErrorList(new short[] { -1 });
            SysRoutines.SynIoQual ioqualLock = new SysRoutines.SynIoQual().SetIoErrorList(new short[] { -1 }).SetMatch(1).SetLock(0);
            string retVal = string.Empty;
            // If have a external security method call it

            returnIo = 0;

            // The encryption key comes from a second logical. When that logical is unset, a
            // built-in literal is stored instead, so _passValue always holds some key.
            SysRoutines.s_getlog(Literals.AlphaLiteral135, _passValue, IntegerDesc.WrapDesc(ref passLength));
            if (passLength == 0)
            {
                _passValue.Store(Literals.AlphaLiteral136);
            }

            // returnIo is also the auth file channel. It stays 0 unless the read branch below
            // opens the file, and the save step runs only while it is still 0.
            returnIo = 0;
            if (mAuthenticationEnabled == true)
            {
                try
                {
                    // f_instr returns the 1-based position of the literal in username. Any
                    // occurrence clears both username and password, which on the server sends the
                    // call into the stored-record branch.
                    if (SysRoutines.f_instr(1, AlphaDesc.Cnvrt(username), Literals.AlphaLiteral137) != 0)
                    {
                        username = string.Empty;
                        password = string.Empty;
                    }

                    // Only a server call with no credentials loads them from the file. A client,
                    // or a server call that already has credentials, goes straight to the
                    // validator.
                    if (ThreadSafe.RunningAsServer == true && (string.IsNullOrEmpty(username) == true && string.IsNullOrEmpty(password) == true))
                    {
                        bool authFileIsOpen;

                        authFileIsOpen = false;
                        returnIo = 0;
                        // Opens the file for indexed input and writes the channel number into
                        // returnIo.
                        if (SysRoutines.ioopen(IntegerDesc.WrapDesc(ref returnIo), AlphaDesc.Cnvrt("i:i"), Literals.AlphaLiteral138, ioqualExclIfNotExists) == SysRoutines.SynIo.NORMAL)
                        {
                            authFileIsOpen = true;
                        }

                        // This throw and the one below are inside the try, so they reach the
                        // caller as an "Authentication failure" message rather than as an
                        // exception.
                        if (authFileIsOpen == false)
                        {
                            throw new Exception(string.Format("Unable to open SYMPHONY_AUTHENTICATION_DATA:authdata.ism : {0}", SysRoutines.f_error(VariantDesc.notPassedDecimal, VariantDesc.notPassedDecimal, VariantDesc.notPassedDecimal, VariantDesc.notPassedDecimal)));
                        }
                        // Guid.ToString gives 36 characters, exactly filling the 36-byte id key at
                        // offset 0 of the record.
                        authInfo.id.Store(AlphaDesc.Cnvrt(token.ToString()));

                        // Keyed read using the Guid; only a NORMAL status marks the record as
                        // found by setting securityResult to 0.
                        if (SysRoutines.ioread(returnIo, authInfo.IoRecord, authInfo.id, ioqualLock) == SysRoutines.SynIo.NORMAL)
                        {
                            securityResult = 0;
                        }

                        // The channel is closed before the found check, so a missing record does
                        // not leave it open. returnIo keeps the channel number, which keeps the
                        // save step below from running for credentials that were just read.
                        SysRoutines.ioclose(returnIo);
                        if (securityResult != 0)
                        {
                            throw new Exception(string.Format("Unable to locate authorisation record : {0}", SysRoutines.f_error(VariantDesc.notPassedDecimal, VariantDesc.notPassedDecimal, VariantDesc.notPassedDecimal, VariantDesc.notPassedDecimal)));
                        }

                        // Each encrypted field holds encLength bytes of cipher text. It is
                        // decrypted into the 100-byte tmpAlpha and cut back to the plain length
                        // stored beside it; for example, a record with usernameLength 5 yields the
                        // first 5 characters of tmpAlpha.
                        if (mSSLInstalled == true)
                        {
                            SysRoutines.f_data_decrypt(Literals.IntegerLiteral03, _passValue, (AlphaDesc)authInfo.encUserName.RelRange(1, authRecord.authInfo.encUsernameLength), tmpAlpha, VariantDesc.notPassedDecimal, VariantDesc.notPassedAlpha, VariantDesc.notPassedAlpha, VariantDesc.notPassedDecimal);
                            username = tmpAlpha.RelRange(1, authRecord.authInfo.usernameLength).ToString();

                            SysRoutines.f_data_decrypt(Literals.IntegerLiteral03, _passValue, (AlphaDesc)authInfo.encPassword.RelRange(1, authRecord.authInfo.encPasswordLength), tmpAlpha, VariantDesc.notPassedDecimal, VariantDesc.notPassedAlpha, VariantDesc.notPassedAlpha, VariantDesc.notPassedDecimal);
                            password = tmpAlpha.RelRange(1, authRecord.authInfo.passwordLength).ToString();

                            SysRoutines.f_data_decrypt(Literals.IntegerLiteral03, _passValue, (AlphaDesc)authInfo.encAuthToken.RelRange(1, authRecord.authInfo.encAuthTokenLength), tmpAlpha, VariantDesc.notPassedDecimal, VariantDesc.notPassedAlpha, VariantDesc.notPassedAlpha, VariantDesc.notPassedDecimal);
                            authToken = tmpAlpha.RelRange(1, authRecord.authInfo.authTokenLength).ToString();
                        }
                        else
                        {
                            // Without encryption the enc fields hold plain text, and a zero length
                            // leaves the caller's value unchanged.
                            if (authRecord.authInfo.usernameLength != 0)
                            {
                                username = authInfo.encUserName.RelRange(1, authRecord.authInfo.usernameLength).ToString();
                            }

                            if (authRecord.authInfo.passwordLength != 0)
                            {
                                password = authInfo.encPassword.RelRange(1, authRecord.authInfo.passwordLength).ToString();
                            }

                            if (authRecord.authInfo.authTokenLength != 0)
                            {
                                authToken = authInfo.encAuthToken.RelRange(1, authRecord.authInfo.authTokenLength).ToString();
                            }
                        }
                    }

                    MethodInfo method = null;

                    // The method is looked up by name on each call, and First throws if the class
                    // declares none, which becomes the returned message. If several methods share
                    // the name, whichever DeclaredMethods lists first is used.
                    method = mClassTypeInfo.DeclaredMethods.First(methInfo => methInfo.Name == "ValidateUser");
                    // Arguments are passed by position, so ValidateUser must take username,
                    // password, auth token and Guid in that order with matching types.
                    object[] methodParameters = new object[4];

                    methodParameters[0] = username;
                    methodParameters[1] = password;
                    methodParameters[2] = authToken;
                    methodParameters[3] = token;

                    var returnVal = method.Invoke(mClassInstance, methodParameters);
                    // An empty string from the validator leaves retVal empty, which is the accept
                    // result; any other text becomes the refusal message.
                    if (string.IsNullOrEmpty(returnVal.ToString()) == false)
                    {
                        retVal = returnVal.ToString();
                    }
                }
                catch (Exception ex)
                {
                    // File, reflection and validator failures all end here. When the validator
                    // itself throws, Invoke wraps the exception in TargetInvocationException, so
                    // ex.Message is the wrapper's text.
                    retVal = "Authentication failure: " + ex.Message;
                }
                // if we can and we're the server, save the username details
                if (string.IsNullOrEmpty(retVal) == true && ThreadSafe.RunningAsServer == true && returnIo == 0)
                {
                    // Reached only after acceptance on the server when no channel was opened
                    // above, meaning the credentials came from the caller. They are stored under
                    // the Guid, so a later call with empty credentials can load them.
                    bool authFileIsOpen;
                    bool detailsSaved;

                    authFileIsOpen = false;
                    returnIo = 0;
                    // Opened for update this time because a record is written.
                    if (SysRoutines.ioopen(IntegerDesc.WrapDesc(ref returnIo), AlphaDesc.Cnvrt("u:i"), Literals.AlphaLiteral138, ioqualExclIfNotExists) == SysRoutines.SynIo.NORMAL)
                    {
                        authFileIsOpen = true;
                    }

                    // Unlike the read path, this throw is outside the try, so an open failure
                    // propagates to the caller as an exception.
                    if (authFileIsOpen == false)
                    {
                        throw new Exception(string.Format("Unable to open SYMPHONY_AUTHENTICATION_DATA:authdata.ism : {0}", SysRoutines.f_error(VariantDesc.notPassedDecimal, VariantDesc.notPassedDecimal, VariantDesc.notPassedDecimal, VariantDesc.notPassedDecimal)));
                    }

                    authInfo.id.Store(AlphaDesc.Cnvrt(token.ToString()));

                    // Each value is encrypted twice. The first call passes no output buffer and
                    // receives the cipher length into the enc length descriptor. The second writes
                    // the cipher into a slice of that length, read back through authRecord because
                    // both share the same offset. The plain length is kept separately for
                    // decryption.
                    if (mSSLInstalled == true)
                    {
                        SysRoutines.f_data_encrypt(Literals.IntegerLiteral03, _passValue, AlphaDesc.Cnvrt(username), VariantDesc.notPassedAlpha, authInfo.encUsernameLength, VariantDesc.notPassedAlpha, VariantDesc.notPassedAlpha, VariantDesc.notPassedDecimal);
                        SysRoutines.f_data_encrypt(Literals.IntegerLiteral03, _passValue, AlphaDesc.Cnvrt(username), (AlphaDesc)authInfo.encUserName.RelRange(1, authRecord.authInfo.encUsernameLength), VariantDesc.notPassedDecimal, VariantDesc.notPassedAlpha, VariantDesc.notPassedAlpha, VariantDesc.notPassedDecimal);
                        authRecord.authInfo.usernameLength = (short)username.Length;

                        SysRoutines.f_data_encrypt(Literals.IntegerLiteral03, _passValue, AlphaDesc.Cnvrt(password), VariantDesc.notPassedAlpha, authInfo.encPasswordLength, VariantDesc.notPassedAlpha, VariantDesc.notPassedAlpha, VariantDesc.notPassedDecimal);
                        SysRoutines.f_data_encrypt(Literals.IntegerLiteral03, _passValue, AlphaDesc.Cnvrt(password), (AlphaDesc)authInfo.encPassword.RelRange(1, authRecord.authInfo.encPasswordLength), VariantDesc.notPassedDecimal, VariantDesc.notPassedAlpha, VariantDesc.notPassedAlpha, VariantDesc.notPassedDecimal);
                        authRecord.authInfo.passwordLength = (short)password.Length;

                        SysRoutines.f_data_encrypt(Literals.IntegerLiteral03, _passValue, AlphaDesc.Cnvrt(authToken), VariantDesc.notPassedAlpha, authInfo.encAuthTokenLength, VariantDesc.notPassedAlpha, VariantDesc.notPassedAlpha, VariantDesc.notPassedDecimal);
                        SysRoutines.f_data_encrypt(Literals.IntegerLiteral03, _passValue, AlphaDesc.Cnvrt(authToken), (AlphaDesc)authInfo.encAuthToken.RelRange(1, authRecord.authInfo.encAuthTokenLength), VariantDesc.notPassedDecimal, VariantDesc.notPassedAlpha, VariantDesc.notPassedAlpha, VariantDesc.notPassedDecimal);
                        authRecord.authInfo.authTokenLength = (short)authToken.Length;
                    }
                    else
                    {
                        // Plain mode stores each value as-is with equal enc and plain lengths; the
                        // username and password fields are 100 bytes wide and the token field 500.
                        authInfo.encUserName.Store(AlphaDesc.Cnvrt(username));
                        authRecord.authInfo.encUsernameLength = (short)username.Length;
                        authRecord.authInfo.usernameLength = (short)username.Length;

                        authInfo.encPassword.Store(AlphaDesc.Cnvrt(password));
                        authRecord.authInfo.encPasswordLength = (short)password.Length;
                        authRecord.authInfo.passwordLength = (short)password.Length;

                        authInfo.encAuthToken.Store(AlphaDesc.Cnvrt(authToken));
                        authRecord.authInfo.encAuthTokenLength = (short)authToken.Length;
                        authRecord.authInfo.authTokenLength = (short)authToken.Length;

                    }

                    detailsSaved = false;
                    // The record is written as one 748-byte block from offset 0, covering the id,
                    // all three values and all six lengths.
                    if (SysRoutines.iostore(returnIo, authInfo.IoRecord, ioqualExclIfNotExists) == SysRoutines.SynIo.NORMAL)
                    {
                        detailsSaved = true;
                        if (Literals.IntegerLiteral91)
                        {
                            detailsSaved = false;
                        }
                    }

                    // A failed store turns an otherwise accepted connection into a refusal.
                    if (detailsSaved == false)
                    {
                        retVal = "Authentication failure: Unable to save authorisation details";
                    }
                }

                // f_chopen reports whether the channel is still open. The channel closed after the
                // read is therefore not closed again, while the one opened for the save is.
                if (returnIo != 0 && SysRoutines.f_chopen(IntegerDesc.WrapDesc(ref returnIo)) != 0)
                {
                    SysRoutines.ioclose(returnIo);
                }

                // reset encrypted passwords to spaces for after
                authInfo.encUserName.Store(AlphaDesc.Cnvrt(username));
                authInfo.encPassword.Store(AlphaDesc.Cnvrt(password));
                // Both 100-byte fields are overwritten with the fill literal, and username and
                // password are rebuilt from them at their recorded lengths. The caller gets fill
                // characters in place of the real values whenever a length was recorded.
                SysRoutines.s_fill(Literals.AlphaLiteral22, authInfo.encUserName);
                SysRoutines.s_fill(Literals.AlphaLiteral22, authInfo.encPassword);
                if (authRecord.authInfo.usernameLength != 0)
                {
                    username = authInfo.encUserName.RelRange(1, authRecord.authInfo.usernameLength).ToString();
                }
                if (authRecord.authInfo.passwordLength != 0)
                {
                    password = authInfo.encPassword.RelRange(1, authRecord.authInfo.passwordLength).ToString();
                }

            }

            return retVal;
       }

        /// <summary>
        /// Asks ValidateRequest whether the connection identified by token may run the named stored
        /// procedure. Returns empty to allow or when authentication is off, otherwise a message.
        /// </summary>
        public string AuthenticateExecRequest(Guid token, string methodName)
        {
            string retVal;

            retVal = string.Empty;
            if (mAuthenticationEnabled == true)
            {
                try
                {
                    MethodInfo method = null;

                    method = mClassTypeInfo.DeclaredMethods.First(methInfo => methInfo.Name == "ValidateRequest");
                    // ValidateRequest takes Guid, request type, name, field list and data area by
                    // position; a stored procedure call passes null for both of the last two.
                    object[] methodParameters = new object[5];

                    methodParameters[0] = token;
                    methodParameters[1] = ClientRequestType.StoredProcedure;
                    methodParameters[2] = methodName;
                    methodParameters[3] = null;
                    methodParameters[4] = null;

                    var returnVal = method.Invoke(mClassInstance, methodParameters);
                    // As in AuthenticateConnection, an exception from the validator reaches the
                    // catch wrapped by Invoke.
                    if (string.IsNullOrEmpty(returnVal.ToString()) == false)
                    {
                        retVal = returnVal.ToString();
                    }

                }
                catch (Exception ex)
                {
                    retVal = "Authentication failure: " + ex.Message;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Same pattern with SelectRequest, the table name and the requested field definitions; the
        /// data area slot stays null because a select carries no record.
        /// </summary>
        public string AuthenticateSelectRequest(Guid token, string tableName, List<FieldDataDefinition> fields)
        {
            string retVal;

            retVal = string.Empty;
            if (mAuthenticationEnabled == true)
            {
                try
                {
                    MethodInfo method = null;

                    method = mClassTypeInfo.DeclaredMethods.First(methInfo => methInfo.Name == "ValidateRequest");
                    object[] methodParameters = new object[5];

                    methodParameters[0] = token;
                    methodParameters[1] = ClientRequestType.SelectRequest;
                    methodParameters[2] = tableName;
                    methodParameters[3] = fields;
                    methodParameters[4] = null;

                    var returnVal = method.Invoke(mClassInstance, methodParameters);
                    if (string.IsNullOrEmpty(returnVal.ToString()) == false)
                    {
                        retVal = returnVal.ToString();
                    }

                }
                catch (Exception ex)
                {
                    retVal = "Authentication failure: " + ex.Message;
                }
            }

            return retVal;
        }
        /// <summary>
        /// Passes the record to be inserted as dataArea along with its table and fields, so the
        /// validator can judge content as well as table.
        /// </summary>
        public string AuthenticateInsertRequest(Guid token, string tableName, List<FieldDataDefinition> fields, string dataArea)
        {
            string retVal;

            retVal = string.Empty;
            if (mAuthenticationEnabled == true)
            {
                try
                {
                    MethodInfo method = null;

                    method = mClassTypeInfo.DeclaredMethods.First(methInfo => methInfo.Name == "ValidateRequest");
                    object[] methodParameters = new object[5];

                    methodParameters[0] = token;
                    methodParameters[1] = ClientRequestType.InsertRequest;
                    methodParameters[2] = tableName;
                    methodParameters[3] = fields;
                    methodParameters[4] = dataArea;

                    var returnVal = method.Invoke(mClassInstance, methodParameters);
                    if (string.IsNullOrEmpty(returnVal.ToString()) == false)
                    {
                        retVal = returnVal.ToString();
                    }

                }
                catch (Exception ex)
                {
                    retVal = "Authentication failure: " + ex.Message;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Same shape as the insert check, with UpdateRequest as the request type.
        /// </summary>
        public string AuthenticateUpdateRequest(Guid token, string tableName, List<FieldDataDefinition> fields, string dataArea)
        {
            string retVal;

            retVal = string.Empty;
            if (mAuthenticationEnabled == true)
            {
                try
                {
                    MethodInfo method = null;

                    method = mClassTypeInfo.DeclaredMethods.First(methInfo => methInfo.Name == "ValidateRequest");
                    object[] methodParameters = new object[5];

                    methodParameters[0] = token;
                    methodParameters[1] = ClientRequestType.UpdateRequest;
                    methodParameters[2] = tableName;
                    methodParameters[3] = fields;
                    methodParameters[4] = dataArea;

                    var returnVal = method.Invoke(mClassInstance, methodParameters);
                    if (string.IsNullOrEmpty(returnVal.ToString()) == false)
                    {
                        retVal = returnVal.ToString();
                    }

                }
                catch (Exception ex)
                {
                    retVal = "Authentication failure: " + ex.Message;
                }
            }            
            return retVal;
        }
        /// <summary>
        /// Same shape as the insert check, with DeleteRequest; dataArea is whatever record text the
        /// caller supplies.
        /// </summary>
        public string AuthenticateDeleteRequest(Guid token, string tableName, List<FieldDataDefinition> fields, string dataArea)
        {
            string retVal;

            retVal = string.Empty;
            if (mAuthenticationEnabled == true)
            {
                try
                {
                    MethodInfo method = null;

                    method = mClassTypeInfo.DeclaredMethods.First(methInfo => methInfo.Name == "ValidateRequest");
                    object[] methodParameters = new object[5];

                    methodParameters[0] = token;
                    methodParameters[1] = ClientRequestType.DeleteRequest;
                    methodParameters[2] = tableName;
                    methodParameters[3] = fields;
                    methodParameters[4] = dataArea;

                    var returnVal = method.Invoke(mClassInstance, methodParameters);
                    if (string.IsNullOrEmpty(returnVal.ToString()) == false)
                    {
                        retVal = returnVal.ToString();
                    }

                }
                catch (Exception ex)
                {
                    retVal = "Authentication failure: " + ex.Message;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Binds a LogBuffer to a LogRecord held by the caller. The buffer keeps a raw pointer, so
        /// the record must stay in scope and in place while the buffer is used.
        /// </summary>
        private sealed class LogContext
        {
            public LogBuffer Buffer;

            public LogContext(ref LogRecord record)
            {
                Buffer = new LogBuffer(ref record.LogData);
            }
        }

        public sealed partial class LogBuffer
        {
            public AlphaDesc logValue;
            private IntPtr basePtr;

            /// <summary>
            /// Maps logValue to bytes 0 to 254 of the 256-byte block, then initialises the whole
            /// block from its defaults.
            /// </summary>
            public LogBuffer(ref LogBlock ptr)
            {
                IntPtr address = SysUtil2.MakePtr<LogBlock>(ref ptr);
                logValue = new AlphaDesc(address, 0, 255);
                basePtr = address;
                Init(0, 256, 3);
            }

            /// <summary>
            /// Initialises len bytes from offset pos with the matching bytes of Defaults; flg is
            /// not used.
            /// </summary>
            public unsafe void Init(int pos, int len, int flg)
            {
                SysRoutines.init((IntPtr)((byte*)basePtr + pos), SysUtil2.MakePtr<LogFields>(ref Defaults), pos, len);
            }
        }

        /// <summary>
        /// Groups three views over one AuthRecord: the 748-byte auth record, the 100-byte decrypt
        /// scratch area and the 256-byte key block.
        /// </summary>
        private sealed class AuthContext
        {
            public AuthInfoRecord authInfo;
            public TempBuffer TempData;
            public PassBuffer PassData;

            public AuthContext(ref AuthRecord record)
            {
                authInfo = new AuthInfoRecord(ref record.authInfo);
                TempData = new TempBuffer(ref record.TempRecord);
                PassData = new PassBuffer(ref record.PassRecord);
            }
        }

        public sealed partial class PassBuffer
        {
            public AlphaDesc passValue;
            private IntPtr basePtr;

            /// <summary>
            /// Maps passValue to the first 255 bytes of the 256-byte key block and initialises the
            /// block from its defaults.
            /// </summary>
            public PassBuffer(ref PassBlock ptr)
            {
                IntPtr address = SysUtil2.MakePtr<PassBlock>(ref ptr);
                passValue = new AlphaDesc(address, 0, 255);
                basePtr = address;
                Init(0, 256, 3);
            }

            public unsafe void Init(int pos, int len, int flg)
            {
                SysRoutines.init((IntPtr)((byte*)basePtr + pos), SysUtil2.MakePtr<PassFields>(ref Defaults), pos, len);
            }
        }

        private sealed partial class AuthInfoRecord
        {
            public AlphaDesc IoRecord;
            public AlphaDesc encPassword;
            public AlphaDesc encAuthToken;
            public IntegerDesc encAuthTokenLength;
            public IntegerDesc encPasswordLength;
            public AlphaDesc id;
            public AlphaDesc encUserName;
            public IntegerDesc encUsernameLength;
            private IntPtr basePtr;

            /// <summary>
            /// id covers bytes 0-35, encUserName 36-135, encPassword 140-239 and encAuthToken
            /// 244-743, with 2-byte enc lengths at 138, 242 and 746. The plain lengths at 136, 240
            /// and 744 are read only through AuthInfoData, and IoRecord spans all 748 bytes for
            /// file I/O.
            /// </summary>
            public AuthInfoRecord(ref AuthInfoData ptr)
            {
                IntPtr address = SysUtil2.MakePtr<AuthInfoData>(ref ptr);
                IoRecord = new AlphaDesc(address, 748);
                encPassword = new AlphaDesc(address, 140, 100);
                encAuthToken = new AlphaDesc(address, 244, 500);
                encAuthTokenLength = new IntegerDesc(address, 746, 2);
                encPasswordLength = new IntegerDesc(address, 242, 2);
                id = new AlphaDesc(address, 0, 36);
                encUserName = new AlphaDesc(address, 36, 100);
                encUsernameLength = new IntegerDesc(address, 138, 2);
                basePtr = address;
                Init(0, 748, 3);
            }

            public unsafe void Init(int pos, int len, int flg)
            {
                SysRoutines.init((IntPtr)((byte*)basePtr + pos), SysUtil2.MakePtr<AuthInfoFields>(ref Defaults), pos, len);
            }
        }

        private sealed partial class TempBuffer
        {
            public AlphaDesc tmpAlpha;
            private IntPtr basePtr;

            /// <summary>
            /// Maps tmpAlpha over the whole 100-byte scratch area that receives decrypted text.
            /// </summary>
            public TempBuffer(ref TempBlock ptr)
            {
                IntPtr address = SysUtil2.MakePtr<TempBlock>(ref ptr);
                tmpAlpha = new AlphaDesc(address, 0, 100);
                basePtr = address;
                Init(0, 100, 3);
            }

            public unsafe void Init(int pos, int len, int flg)
            {
                SysRoutines.init((IntPtr)((byte*)basePtr + pos), SysUtil2.MakePtr<TempFields>(ref Defaults), pos, len);
            }
        }

        /// <summary>
        /// Offsets 0, 752 and 856 place the 748-byte record, the 100-byte scratch area and the
        /// 256-byte key block in sequence, with padding before 752 and 856; 856 + 256 gives the
        /// 1112-byte size.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 1112)]
        private struct AuthRecord
        {
            [FieldOffset(0)]
            public AuthInfoData authInfo;
            [FieldOffset(752)]
            public TempBlock TempRecord;
            [FieldOffset(856)]
            public PassBlock PassRecord;
        }

        /// <summary>
        /// Holds the 256-byte block that LogBuffer reads the validator type name into.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 256)]
        private struct LogRecord
        {
            [FieldOffset(0)]
            public LogBlock LogData;
        }

        /// <summary>
        /// Declares only the six 2-byte lengths; the text between them is reached through
        /// AuthInfoRecord, whose enc length offsets must match these for shared writes to agree.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 748)]
        private struct AuthInfoData
        {
            [FieldOffset(136)]
            public short usernameLength;
            [FieldOffset(746)]
            public short encAuthTokenLength;
            [FieldOffset(242)]
            public short encPasswordLength;
            [FieldOffset(240)]
            public short passwordLength;
            [FieldOffset(744)]
            public short authTokenLength;
            [FieldOffset(138)]
            public short encUsernameLength;
        }
    }
}
