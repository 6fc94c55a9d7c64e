/*
 * Keeps Instrument objects identified by Name: AddOrUpdate appends an unseen name or copies
 * settings onto the stored object, so code holding that stored reference sees the change, and
 * Instruments exposes a read-only view.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using zaldeMex.Chart;

namespace InstrumentRegistry
{
    class InstrumentRegistry2
    {

        List<zaldeMex.Chart.Instrument> instrumentList;


        public InstrumentRegistry2()
        {
            instrumentList = new List<Instrument>();
        }


        public void AddOrUpdate(zaldeMex.Chart.Instrument newInstrument)
        {
            // Matching uses string ==, so names differing only in case are separate entries.
            Instrument instrument = instrumentList.Where(i => i.Name == newInstrument.Name).FirstOrDefault();
            if (instrument == null)
            {
                instrumentList.Add(newInstrument);
            }
            else
            {
                // Ten settings are copied; the incoming object itself is not stored, and
                // properties not listed keep their stored values.
                instrument.DecimalPlace = newInstrument.DecimalPlace;
                instrument.DisplayOrder = newInstrument.DisplayOrder;
                instrument.EndBreakTime = newInstrument.EndBreakTime;
                instrument.EndTime = newInstrument.EndTime;
                instrument.EndWeekDay = newInstrument.EndWeekDay;
                instrument.IsEnabled = newInstrument.IsEnabled;
                instrument.IsUTC = newInstrument.IsUTC;
                instrument.StartBreakTime = newInstrument.StartBreakTime;
                instrument.StartTime = newInstrument.StartTime;
                instrument.StartWeekDay = newInstrument.StartWeekDay;
            }
        }

        public ReadOnlyCollection<zaldeMex.Chart.Instrument> Instruments
        {
            get
            {
                if (instrumentList != null)
                {
                    // AsReadOnly wraps the live list, so later AddOrUpdate calls show through a
                    // view already handed out.
                    return instrumentList.AsReadOnly();

                }
                else
                {
                    return null;
                }
            }
            
        }

    }
}
