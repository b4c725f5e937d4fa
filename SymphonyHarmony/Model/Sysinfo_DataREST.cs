/*
 * Exposes a system-information record held in native memory as a JSON object. Each instance
 * allocates its own 56-byte block, and a chain of nested accessor types gives typed views over
 * that block. The opt-in JSON properties read and write fields either through converters on the
 * accessor's view or through a direct reference into the buffer. Every setter also appends its
 * property name to a per-instance list of changed fields. A static member list, shared by all
 * instances, records which properties are serializable, and the finalizer releases the native
 * block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using System.Reflection;
using Synergex.SynergyDE;
using Symphony.Conductor.Converters;
using Symphony.Conductor.Model;
using Symphony.Harmony.Model;

namespace Symphony.Harmony.Model {
  /// <summary>
  /// JSON serializable version of sysinfo (Sysinfo_Data.cs).
  /// </summary>
  [JsonObject(MemberSerialization.OptIn)]
  public class Sysinfo_DataREST : DataObjectBase {
    #region Private Variables

    /// <summary>
    /// Comma-separated names of properties assigned since construction, in assignment order;
    /// setting the same property twice adds its name twice. It starts empty, and assigning
    /// SynergyRecord does not add to it.
    /// </summary>
    private string mFieldList;
    
    
    /// <summary>
    /// Field converter
    /// </summary>
    private SynergyDecimalDateConverter mDateConveter;
    /// <summary>
    /// Field converter
    /// </summary>
    private SynergyAlphaConverter mAlphaConveter;
    /// <summary>
    /// Field converter
    /// </summary>
    private SynergyDecimalConverter mDecimalConveter;
    /// <summary>
    /// Field converter
    /// </summary>
    private SynergyImpliedDecimalConverter mImpliedDecimalConveter;
    /// <summary>
    /// Field converter
    /// </summary>
    private SynergyIntConverter mIntegerConveter;
    /// <summary>
    /// Field converter
    /// </summary>
    private SynergyLongConverter mLongConveter;
    /// <summary>
    /// Field converter
    /// </summary>
    private SynergyAlphaYNConverter mAlphaYNConveter;

    #endregion
    #region Public Fields
    /// <summary>
    /// Static, so it is shared by every instance: constructors build it only while it is null, and
    /// a later call to DefineSerialiazableDataElements replaces its contents for all instances.
    /// </summary>
    public static List<MemberInfo> SynergyMemberInfo;

    
    /// <summary>
    /// Native memory pointer that holds all the Synergy data
    /// </summary>
    public IntPtr recordPointer;
    /// <summary>
    /// Provides access to Synergy data
    /// </summary>
    public SysinfoRecordAccessor accessor;

    #endregion
    #region Initialization Methods
    
    /// <summary>
    /// initialize field converters
    /// </summary>
    public void InitConverters(int pos,int len,int flg) {

      // Each call replaces all seven converters with new instances, so the properties that use
      // them must not run before this.
      mDateConveter = new SynergyDecimalDateConverter();
      mAlphaConveter = new SynergyAlphaConverter();
      mDecimalConveter = new SynergyDecimalConverter();
      mImpliedDecimalConveter = new SynergyImpliedDecimalConverter();
      mIntegerConveter = new SynergyIntConverter();
      mLongConveter = new SynergyLongConverter();
      mAlphaYNConveter = new SynergyAlphaYNConverter();
    }
    
    /// <summary>
    /// Main constructor, allocates Synergy memory and initializes data
    /// </summary>
    public Sysinfo_DataREST() {
      // A new object's recordPointer is zero, so this branch runs on every construction.
      // AllocateRecord must come first, because the accessor is bound to the buffer at
      // recordPointer.
      if ( recordPointer == IntPtr.Zero )
      {
        AllocateRecord();
        // The reference to the buffer is passed down through the accessor and holder to the
        // SysInfo view, which all converter-based properties read and write through.
        accessor = new SysinfoRecordAccessor(ref SysUtil2.MakeRef<SysinfoRecordBuffer>(recordPointer));
        InitConverters(0,56,3);
      }
      mFieldList = String.Empty;
      if ( SynergyMemberInfo == null )
      {
        // Passing null selects the default list of all six JSON properties.
        this.DefineSerialiazableDataElements(null);
      }
    }
    
    /// <summary>
    /// Constructor based on a string
    /// </summary>
    /// <param name="SynRec">String to initialize data with</param>
    public Sysinfo_DataREST([In] string SynRec) {
      if ( recordPointer == IntPtr.Zero )
      {
        AllocateRecord();
        accessor = new SysinfoRecordAccessor(ref SysUtil2.MakeRef<SysinfoRecordBuffer>(recordPointer));
        InitConverters(0,56,3);
      }
      mFieldList = String.Empty;
      // Runs after the accessor exists, because the setter stores through it. It overwrites the
      // zeroed buffer with the given text and leaves the field list empty.
      SynergyRecord = SynRec;
      if ( SynergyMemberInfo == null )
      {
        this.DefineSerialiazableDataElements(null);
      }
    }
    
    /// <summary>
    /// Init this proxy with server object.
    /// </summary>
    /// <param name="inputObject">The server object to read data from</param>
    public void PutServerObject([In] Sysinfo_Data inputObject) {

      // Copies the whole record text from the server object in one store; the field list is not
      // changed.
      SynergyRecord = inputObject.SynergyRecord;
    }
    #endregion
    #region MMR Initialization Methods
    
    /// <summary>
    /// Create field structure. 
    /// </summary>
    /// <param name="fieldList">List of fields to include in structure</param>
    public void DefineSerialiazableDataElements([In] List<string> fieldList) {
      if ( SynergyMemberInfo == null )
      {
        SynergyMemberInfo = new List<MemberInfo>();
      }
      else
      {
        // The list is cleared in place rather than replaced, so any holder of the existing list
        // sees the new contents.
        SynergyMemberInfo.Clear();
      }
      Type classRef = typeof(Sysinfo_DataREST);
      if ( fieldList == null )
      {
        SynergyMemberInfo.Add(classRef.GetRuntimeProperty("Api_verion"));
        SynergyMemberInfo.Add(classRef.GetRuntimeProperty("Framework_verison"));
        SynergyMemberInfo.Add(classRef.GetRuntimeProperty("Synergy_version"));
        SynergyMemberInfo.Add(classRef.GetRuntimeProperty("Catalogue_exposed"));
        SynergyMemberInfo.Add(classRef.GetRuntimeProperty("Authentication_enabled"));
        SynergyMemberInfo.Add(classRef.GetRuntimeProperty("Current_domain_count"));
      }
      else
      {
        foreach ( String field in fieldList )
        {
          // The part of the name from position 2 onward is lowercased and joined to the leading
          // part, so the name must otherwise match a property's spelling, underscores included.
          // GetRuntimeProperty returns null for a name that matches no public property, and that
          // null is added as it is.
          SynergyMemberInfo.Add(classRef.GetRuntimeProperty(SysUtil.RelRange(field, 1, 1) + SysUtil.AbsRange(field, 2, field.Length).ToLower()));
        }
      }
    }
    #endregion
    #region MMR Properties
    
    [JsonProperty]
    public string Api_verion {
      get
      {
        // Takes a copy of the stored alpha value and converts it to a string with the alpha
        // converter; the remaining converter arguments are null.
        return (String) mAlphaConveter.Convert(((AlphaDesc) accessor.MainHolder.mSysinfo_main.str_api_verion.ValueCopy()), null, null, null);
      }
      [param: In]
      set
      {
        // Converts back to Synergy alpha form and stores it before recording the name. For
        // example, setting this and then Synergy_version leaves the field list as
        // "Api_verion,Synergy_version".
        accessor.MainHolder.mSysinfo_main.str_api_verion.Store((AlphaDesc) mAlphaConveter.ConvertBack(value, null, null, null));
        if ( mFieldList.Length == 0 ) 
        {
          mFieldList = mFieldList + "Api_verion";
        }
        else
        {
          mFieldList = mFieldList + "," + "Api_verion";
        }
      }
    }
    
    [JsonProperty]
    public string Framework_verison {
      get
      {
        return (String) mAlphaConveter.Convert(((AlphaDesc) accessor.MainHolder.mSysinfo_main.str_framework_verison.ValueCopy()), null, null, null);
      }
      [param: In]
      set
      {
        accessor.MainHolder.mSysinfo_main.str_framework_verison.Store((AlphaDesc) mAlphaConveter.ConvertBack(value, null, null, null));
        if ( mFieldList.Length == 0 ) 
        {
          mFieldList = mFieldList + "Framework_verison";
        }
        else
        {
          mFieldList = mFieldList + "," + "Framework_verison";
        }
      }
    }
    
    [JsonProperty]
    public string Synergy_version {
      get
      {
        return (String) mAlphaConveter.Convert(((AlphaDesc) accessor.MainHolder.mSysinfo_main.str_synergy_version.ValueCopy()), null, null, null);
      }
      [param: In]
      set
      {
        accessor.MainHolder.mSysinfo_main.str_synergy_version.Store((AlphaDesc) mAlphaConveter.ConvertBack(value, null, null, null));
        if ( mFieldList.Length == 0 ) 
        {
          mFieldList = mFieldList + "Synergy_version";
        }
        else
        {
          mFieldList = mFieldList + "," + "Synergy_version";
        }
      }
    }
    
    [JsonProperty]
    public bool Catalogue_exposed {
      get
      {
        // The boolean fields skip the accessor and converters and read the native buffer directly,
        // through a fresh reference made from recordPointer on each access.
        return SysUtil2.MakeRef<SysinfoRecordBuffer>(recordPointer).MainLayout.mSysinfo_main.str_catalogue_exposed;
      }
      [param: In]
      set
      {
        // Writes straight into native memory, so the value is visible at once through
        // SynergyRecord.
        SysUtil2.MakeRef<SysinfoRecordBuffer>(recordPointer).MainLayout.mSysinfo_main.str_catalogue_exposed = value;
        if ( mFieldList.Length == 0 ) 
        {
          mFieldList = mFieldList + "Catalogue_exposed";
        }
        else
        {
          mFieldList = mFieldList + "," + "Catalogue_exposed";
        }
      }
    }
    
    [JsonProperty]
    public bool Authentication_enabled {
      get
      {
        return SysUtil2.MakeRef<SysinfoRecordBuffer>(recordPointer).MainLayout.mSysinfo_main.str_authentication_enabled;
      }
      [param: In]
      set
      {
        SysUtil2.MakeRef<SysinfoRecordBuffer>(recordPointer).MainLayout.mSysinfo_main.str_authentication_enabled = value;
        if ( mFieldList.Length == 0 ) 
        {
          mFieldList = mFieldList + "Authentication_enabled";
        }
        else
        {
          mFieldList = mFieldList + "," + "Authentication_enabled";
        }
      }
    }
    
    [JsonProperty]
    public int Current_domain_count {
      get
      {
        // Integer fields use the integer converter on a copy of the stored value.
        return (int) mIntegerConveter.Convert(((IntegerDesc) accessor.MainHolder.mSysinfo_main.str_current_domain_count.ValueCopy()), null, null, null);
      }
      [param: In]
      set
      {
        accessor.MainHolder.mSysinfo_main.str_current_domain_count.Store((IntegerDesc) mIntegerConveter.ConvertBack(value, null, null, null));
        if ( mFieldList.Length == 0 ) 
        {
          mFieldList = mFieldList + "Current_domain_count";
        }
        else
        {
          mFieldList = mFieldList + "," + "Current_domain_count";
        }
      }
    }
    #endregion
    #region Properties

    public override string SynergyRecord{
        // The getter returns the whole structure as one string. The setter replaces every field at
        // once and does not touch the field list.
        get { return accessor.MainHolder.mSysinfo_main.FullRecord.ToString(); }
        [param: In] set { accessor.MainHolder.mSysinfo_main.FullRecord.Store(value); }
    }
    #endregion
    #region Validation methods
    
    /// <summary>
    /// Validate the various members of this class for proper values (min > max for example)
    /// </summary>
    public override void InitialValidateData() {
    }
    #endregion
    #region Focus methods
    
    /// <summary>
    /// Set focus to a field based on its name
    /// </summary>
    /// <param name="fieldName">Field name to set focus to</param>
    public override void SetFieldFocusFlag([In] string fieldName) {
    }
    #endregion
    #region Protected and Private Methods

    /// <summary>
    /// Size of the Synergy data structure
    /// </summary>
    public override int StructureSize {
      // Matches the 52-byte SysinfoMainLayout, not the 56 bytes allocated for SysinfoRecordBuffer.
      get { return 52; }
    }

    /// <summary>
    /// Allocate native memory for the record and clear it
    /// </summary>
    private void AllocateRecord() {
      // The 56 bytes match SysinfoRecordBuffer's declared size. Assigning default through the
      // reference then zeroes the whole block, so every field reads empty or false until it is
      // set.
      recordPointer = SysRoutines.malloc2(56);
      SysUtil2.MakeRef<SysinfoRecordBuffer>(recordPointer) = default(SysinfoRecordBuffer);
    }

    /// <summary>
    /// Release the native record memory
    /// </summary>
    ~Sysinfo_DataREST() {
      // Runs during finalization and frees the block with the same 56-byte size used to allocate
      // it.
      SysRoutines.free2(recordPointer, 56);
    }
    #endregion
    #region Accessors
    
    /// <summary>
    /// Returns a list of fields used when configuring this DataREST object
    /// </summary>
    public string FieldList {
      get { return mFieldList; }
    }
    #endregion

    /// <summary>
    /// Builds the SysInfo view over the layout's structure from the reference it is given; the view
    /// is created once per instance.
    /// </summary>
    [SynRecord(md=-2147483648, sz=52, of=0, df=262160, nm="Symphony.Harmony.Model.Sysinfo_DataREST.#1")]
    public sealed class SysinfoMainHolder
    {
      [SynLoad(tp=44, of=0, tn="Symphony.Harmony.Model.STRSysinfo", ac=1)]
      public SysInfo mSysinfo_main;

      public SysinfoMainHolder(ref SysinfoMainLayout ptr)
      {
        mSysinfo_main = new SysInfo(ref ptr.mSysinfo_main);
      }

    }
    /// <summary>
    /// The single entry point to the typed view, built once in each constructor from the instance's
    /// buffer.
    /// </summary>
    public sealed class SysinfoRecordAccessor
    {
      public SysinfoMainHolder MainHolder;

      public SysinfoRecordAccessor(ref SysinfoRecordBuffer buffer)
      {
        this.MainHolder = new SysinfoMainHolder(ref buffer.MainLayout);
      }

    }
    /// <summary>
    /// The explicit 52-byte layout places the whole structure at offset 0.
    /// </summary>
    [SynRecord(md=-2147483648, sz=52, of=0, df=262160, nm="Symphony.Harmony.Model.Sysinfo_DataREST.#1")]
    [StructLayout(LayoutKind.Explicit, Size=52)]
    public struct SysinfoMainLayout
    {
      [FieldOffset(0)]
      public SysinfoStructure mSysinfo_main;
    }
    /// <summary>
    /// The buffer wraps the 52-byte layout at offset 0 and is declared 4 bytes larger, the same
    /// size that AllocateRecord requests.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size=56)]
    public struct SysinfoRecordBuffer
    {
      [FieldOffset(0)]
      public SysinfoMainLayout MainLayout;
    }
  }
}
