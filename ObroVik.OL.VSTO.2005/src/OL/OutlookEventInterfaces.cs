using System.Runtime.InteropServices;

namespace ObroVik.OL
{
    // Outlook's source dispinterfaces (IIDs and DispIds of the Outlook type library), implemented by the
    // *_SinkHelper classes and advised on the Application, Explorers, Explorer, Inspectors and Inspector
    // objects through IConnectionPointContainer. Members carry the signatures the sink helpers implement.

    [ComImport, Guid(GuidConsts.OutlookApplicationEventsID), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IOutlookApplicationEvents
    {
        [DispId(0xF002)] void ItemSend([MarshalAs(UnmanagedType.IDispatch)] object item, ref bool cancel);
        [DispId(0xF003)] void NewMail();
        [DispId(0xF004)] void Reminder([MarshalAs(UnmanagedType.IDispatch)] object item);
        [DispId(0xF005)] void OptionsPagesAdd([MarshalAs(UnmanagedType.IDispatch)] object pages);
        [DispId(0xF006)] void Startup();
        [DispId(0xF007)] void Quit();
    }

    [ComImport, Guid(GuidConsts.OutlookApplicationEventsID_10), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IOutlookApplicationEvents_10
    {
        [DispId(0xF002)] int ItemSend([MarshalAs(UnmanagedType.IDispatch)] object item, ref bool cancel);
        [DispId(0xF003)] int NewMail();
        [DispId(0xF004)] int Reminder([MarshalAs(UnmanagedType.IDispatch)] object item);
        [DispId(0xF005)] int OptionsPagesAdd([MarshalAs(UnmanagedType.IDispatch)] object pages);
        [DispId(0xF006)] int Startup();
        [DispId(0xF007)] int Quit();
        [DispId(0xFA6A)] void AdvancedSearchComplete([MarshalAs(UnmanagedType.IDispatch)] object searchObject);
        [DispId(0xFA6B)] void AdvancedSearchStopped([MarshalAs(UnmanagedType.IDispatch)] object searchObject);
        [DispId(0xFA90)] void MAPILogonComplete();
    }

    [ComImport, Guid(GuidConsts.OutlookApplicationEventsID_11), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IOutlookApplicationEvents_11
    {
        [DispId(0xF002)] int ItemSend([MarshalAs(UnmanagedType.IDispatch)] object item, ref bool cancel);
        [DispId(0xF003)] int NewMail();
        [DispId(0xF004)] int Reminder([MarshalAs(UnmanagedType.IDispatch)] object item);
        [DispId(0xF005)] int OptionsPagesAdd([MarshalAs(UnmanagedType.IDispatch)] object pages);
        [DispId(0xF006)] int Startup();
        [DispId(0xF007)] int Quit();
        [DispId(0xFA6A)] int AdvancedSearchComplete([MarshalAs(UnmanagedType.IDispatch)] object searchObject);
        [DispId(0xFA6B)] int AdvancedSearchStopped([MarshalAs(UnmanagedType.IDispatch)] object searchObject);
        [DispId(0xFA90)] int MAPILogonComplete();
        [DispId(0xFAB5)] void NewMailEx([MarshalAs(UnmanagedType.BStr)] string entryIDCollection);
        [DispId(0xFB3E)] int AttachmentContextMenuDisplay([MarshalAs(UnmanagedType.IDispatch)] object commandBar, [MarshalAs(UnmanagedType.IDispatch)] object attachmentSelection);
        [DispId(0xFB42)] void FolderContextMenuDisplay([MarshalAs(UnmanagedType.IDispatch)] object commandBar, [MarshalAs(UnmanagedType.IDispatch)] object folder);
        [DispId(0xFB43)] void StoreContextMenuDisplay([MarshalAs(UnmanagedType.IDispatch)] object commandBar, [MarshalAs(UnmanagedType.IDispatch)] object store);
        [DispId(0xFB44)] void ShortcutContextMenuDisplay([MarshalAs(UnmanagedType.IDispatch)] object commandBar, [MarshalAs(UnmanagedType.IDispatch)] object shortcut);
        [DispId(0xFB40)] void ViewContextMenuDisplay([MarshalAs(UnmanagedType.IDispatch)] object commandBar, [MarshalAs(UnmanagedType.IDispatch)] object view);
        [DispId(0xFB41)] void ItemContextMenuDisplay([MarshalAs(UnmanagedType.IDispatch)] object commandBar, [MarshalAs(UnmanagedType.IDispatch)] object selection);
        [DispId(0xFBA6)] void ContextMenuClose(object contextMenu);
        [DispId(0xFBA7)] void ItemLoad([MarshalAs(UnmanagedType.IDispatch)] object item);
        [DispId(0xFC01)] void BeforeFolderSharingDialog([MarshalAs(UnmanagedType.IDispatch)] object folderToShare, ref bool cancel);
    }

    [ComImport, Guid(GuidConsts.ExplorersEventsID), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IExplorersEvents
    {
        [DispId(0xF001)] void NewExplorer([MarshalAs(UnmanagedType.IDispatch)] object explorer);
    }

    [ComImport, Guid(GuidConsts.ExplorerEventsID), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IExplorerEvents
    {
        [DispId(0xF001)] void Activate();
        [DispId(0xF002)] void FolderSwitch();
        [DispId(0xF003)] void BeforeFolderSwitch([MarshalAs(UnmanagedType.IDispatch)] object newFolder, ref bool cancel);
        [DispId(0xF004)] void ViewSwitch();
        [DispId(0xF005)] void BeforeViewSwitch(object newView, ref bool cancel);
        [DispId(0xF006)] void Deactivate();
        [DispId(0xF007)] void SelectionChange();
        [DispId(0xF008)] void Close();
    }

    [ComImport, Guid(GuidConsts.ExplorerEventsID_10), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IExplorerEvents_10
    {
        [DispId(0xF001)] int Activate();
        [DispId(0xF002)] int FolderSwitch();
        [DispId(0xF003)] int BeforeFolderSwitch([MarshalAs(UnmanagedType.IDispatch)] object newFolder, ref bool cancel);
        [DispId(0xF004)] int ViewSwitch();
        [DispId(0xF005)] int BeforeViewSwitch(object newView, ref bool cancel);
        [DispId(0xF006)] int Deactivate();
        [DispId(0xF007)] int SelectionChange();
        [DispId(0xF008)] int Close();
        [DispId(0xFA11)] int BeforeMaximize(ref bool cancel);
        [DispId(0xFA12)] int BeforeMinimize(ref bool cancel);
        [DispId(0xFA13)] int BeforeMove(ref bool cancel);
        [DispId(0xFA14)] int BeforeSize(ref bool cancel);
        [DispId(0xFA0E)] void BeforeItemCopy(ref bool cancel);
        [DispId(0xFA0F)] void BeforeItemCut(ref bool cancel);
        [DispId(0xFA10)] void BeforeItemPaste(object clipboardContent, [MarshalAs(UnmanagedType.IDispatch)] object folder, ref bool cancel);
    }

    [ComImport, Guid(GuidConsts.InspectorsEventsID), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IInspectorsEvents
    {
        [DispId(0xF001)] void NewInspector([MarshalAs(UnmanagedType.IDispatch)] object inspector);
    }

    [ComImport, Guid(GuidConsts.InspectorEventsID), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IInspectorEvents
    {
        [DispId(0xF001)] void Activate();
        [DispId(0xF006)] void Deactivate();
        [DispId(0xF008)] void Close();
    }

    [ComImport, Guid(GuidConsts.InspectorEventsID_10), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IInspectorEvents_10
    {
        [DispId(0xF001)] int Activate();
        [DispId(0xF006)] int Deactivate();
        [DispId(0xF008)] int Close();
        [DispId(0xFA11)] int BeforeMaximize(ref bool cancel);
        [DispId(0xFA12)] int BeforeMinimize(ref bool cancel);
        [DispId(0xFA13)] int BeforeMove(ref bool cancel);
        [DispId(0xFA14)] int BeforeSize(ref bool cancel);
    }

    /// <summary>Outlook's _Inspector interface, with the one member the runtime reads early-bound.</summary>
    [ComImport, Guid(GuidConsts.OlInspectorID), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IOlInspector
    {
        [DispId(0x2100)] object CommandBars { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    }
}
