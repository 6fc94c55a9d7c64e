/*
 * Holds a ProtoBuf-serializable set of chart settings (template bytes, symbol, timeframe, bar
 * count, chart object blobs, last active time) and declares a messenger message that carries only
 * its sender; the ChartViewModel part here adds no members.
 */
using NLog;
using System;
using System.Collections.Generic;
using GALNOTIA.Chart;
using GALNOTIA.Chart.ChartDrawings;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.MVVM;
using GALNOTIA.ViewModelInterfaces;
using FxServerAdapter;
using zaldeMex.Languages;
using zaldeMex.Settings;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;
using ResourceDictionary = System.Windows.ResourceDictionary;
using GALNOTIA.Interfaces;
using GALNOTIA.IBroker;
using GALNOTIA.Views;
using NLog.Targets;
using MessageBoxOptions = System.Windows.MessageBoxOptions;

namespace GALNOTIA.ViewModels
{
    public partial class ChartViewModel : LayoutElementViewModel, IChartViewModel, IDisposable
    {
    }

    [ProtoBuf.ProtoContract]
    public class ChartWorkspace
    {
        /// <summary>
        /// Gives every property except LastActiveDatetime a non-null default, so an empty workspace
        /// has an empty template and object list, the D1 timeframe and a BarsCount of -1.
        /// </summary>
        public ChartWorkspace()
        {
            ChartXTemplate = new byte[0];
            Symbol = String.Empty;
            TimeFrame = TimeFrame.D1;
            BarsCount = -1;
            ChartObjects = new List<byte[]>();
        }

        /// <summary>
        /// ProtoBuf uses these member numbers as field keys, so changing or reusing one stops
        /// previously serialized data from reading back correctly.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public byte[] ChartXTemplate { get; set; }
        [ProtoBuf.ProtoMember(2)]
        public string Symbol { get; set; }
        [ProtoBuf.ProtoMember(3)]
        public TimeFrame TimeFrame { get; set; }
        [ProtoBuf.ProtoMember(4)]
        public Int32 BarsCount { get; set; }
        /// <summary>
        /// Each element is an opaque byte array that this class stores without interpreting.
        /// </summary>
        [ProtoBuf.ProtoMember(5)]
        public List<byte[]> ChartObjects { get; set; }
        /// <summary>
        /// The constructor leaves this unset, so it stays DateTime.MinValue until assigned.
        /// </summary>
        [ProtoBuf.ProtoMember(6)]
        public DateTime LastActiveDatetime { get; set; }
    }
}
namespace GALNOTIA.ViewModels.InternalMessages
{
    internal sealed class ChartViewModelMessage : GalaSoft.MvvmLight.Messaging.MessageBase
    {
        /// <summary>
        /// Passes the sender to MessageBase unchanged; the message carries no other payload.
        /// </summary>
        public ChartViewModelMessage(object sender) : base(sender)
        {
        }
    }
}
