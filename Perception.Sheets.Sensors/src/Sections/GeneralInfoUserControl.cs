/*
 * Shows one sensor's descriptive and calibration fields for editing and writes the edited values
 * back when asked. SetCurrentSensor copies a sensor into the controls and clears the TextBox
 * Modified flags, so Apply later writes back only text the user changed, along with calibration
 * values that differ and any pending image change. The date picker's Custom format stands for "no
 * calibration date", and the period combo holds either a CalPeriod of whole months or free text in
 * days; GetCalibrationExpiration combines the two for both the warning icon and the stored
 * expiration. Loading or clearing an image sets m_bImageChanged or m_bImageCleared, which Apply
 * reads. Edits end in TriggerInformationChangedEvent, which raises SensorInformationChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlTypes;
using Perception;
using Perception.Win32;
using Perception.Controls;
using Perception.SensorManagement;
using Perception.Controls.Extended_Controls;
using Perception.Common.Helpers;

namespace Perception.Sheets.Sensors.Sections
{
    internal partial class GeneralInfoUserControl : UserControl, IRestrictions
    {
        /// <summary>
        /// Signature of the parameterless notification raised whenever any field on this control is
        /// edited.
        /// </summary>
        public delegate void SensorInformationChangedDelegate();
        /// <summary>
        /// Raised by TriggerInformationChangedEvent; it also fires while SetCurrentSensor fills the
        /// fields, because assigning Text raises TextChanged.
        /// </summary>
        public event SensorInformationChangedDelegate SensorInformationChanged;

        /// <summary>
        /// Created on the first LoadSensorImage call and then reused for later loads; disposed in
        /// Dispose.
        /// </summary>
        private OpenFileDialog m_ofdImage = null;

        /// <summary>
        /// Sensor being edited; null means the fields show blank defaults and Apply does nothing.
        /// </summary>
        private PerceptionCommon.ISensor m_itfSensor = null;
        /// <summary>
        /// Clipped image waiting to be written by Apply; Apply sets it back to null once it has
        /// been stored.
        /// </summary>
        private Image m_imgCurImg = null;
        /// <summary>
        /// Width and height of the box that ClipImage scales images into and that
        /// SetPictureBoxImage centres them in.
        /// </summary>
        private int m_iImageClippingWidth = 100;
        private int m_iImageClippingHeight= 100;

        /// <summary>
        /// The last of load or clear wins: AddSensorImageToPictureBox sets changed and resets
        /// cleared, and ClearSensorImage does the reverse.
        /// </summary>
        private bool  m_bImageChanged = false;
        private bool  m_bImageCleared = false;

        /// <summary>
        /// Read through IsReadWrite; only the Restrictions setter changes it.
        /// </summary>
        private RestrictionsType m_Restrictions;

        //==============================================================================
        //
        /// \function               GeneralInfoUserControl::GeneralInfoUserControl
        //
        /// \brief
        ///         Default constructor
        //
        //==============================================================================
        public GeneralInfoUserControl()
        {
            // Must run first, because every control used below is created in InitializeComponent.
            InitializeComponent();

            // The custom format comes from the resources and is what the picker shows while in
            // Custom format, that is, while no calibration date is set.
            string custFmt = this.dtpCalDate.CustomFormat;
            if (!string.IsNullOrEmpty(custFmt))
            {
                this.dtpCalDate.CustomFormat = custFmt.Trim();
            }

            ((SplitContainer)this.AnimatedMoreLessControl).Panel2.BackColor = ColorHelper.SELDAVIK_SILVER_GRAY;
            this.AnimatedMoreLessControl.m_btnMoreLess.TabIndex = 9;
            this.toolTip1.SetToolTip(this.AnimatedMoreLessControl.m_btnMoreLess, Perception.Sheets.Sensors.Properties.Resources.IDS_MORELESSBTN_TTTEXT);

            this.lblLocation.ForeColor = this.lblBarcode.ForeColor = this.lblCalInitials.ForeColor =
                this.lblCalPeriod.ForeColor = this.lblCalDate.ForeColor = ColorHelper.SELDAVIK_LIGHT_BLUE;

            // Lower bound of the SQL Server datetime type; GetCalibrationDate replaces any earlier
            // date with the current time so that assigning Value stays in range.
            this.dtpCalDate.MinDate = SqlDateTime.MinValue.Value;

            // load up Calibration Periods.
            this.cbCalPeriod.Items.Clear();

            // Index 0 is the "not applicable" entry; its negative month count makes
            // GetCalibrationExpiration return DateTime.MinValue, meaning no expiration.
            this.cbCalPeriod.Items.Add(new CalPeriod(Perception.Sheets.Sensors.Properties.Resources.IDS_NOT_APPLICABLE, -1));
            this.cbCalPeriod.Items.Add(new CalPeriod(Perception.Sheets.Sensors.Properties.Resources.IDS_ONE_MONTH, 1));
            this.cbCalPeriod.Items.Add(new CalPeriod(Perception.Sheets.Sensors.Properties.Resources.IDS_THREE_MONTHS, 3));
            this.cbCalPeriod.Items.Add(new CalPeriod(Perception.Sheets.Sensors.Properties.Resources.IDS_SIX_MONTHS, 6));
            this.cbCalPeriod.Items.Add(new CalPeriod(Perception.Sheets.Sensors.Properties.Resources.IDS_ONE_YEAR, 12));
            this.cbCalPeriod.Items.Add(new CalPeriod(Perception.Sheets.Sensors.Properties.Resources.IDS_TWO_YEARS, 24));
            this.cbCalPeriod.Items.Add(new CalPeriod(Perception.Sheets.Sensors.Properties.Resources.IDS_THREE_YEARS, 36));

            // Passing DateTime.MinValue leaves index 0 selected and returns early.
            this.SetCalibrationPeriod(DateTime.MinValue);

            // A double-click on the picture opens the same file dialog as the Load menu item.
            this.pcbSensorImage.DoubleClick +=
                new System.EventHandler(this.tsmLoadImage_Click);
        }
        //==============================================================================
        //
        /// \function               GeneralInfoUserControl::SetCurrentSensor
        //
        /// \param[in]  ISensor itfSensor
        //
        //  \brief
        //          Set the data to the controls
        /*****************************************************************************/
        internal void SetCurrentSensor(PerceptionCommon.ISensor itfSensor)
        {
            // The image state is reset so that a pending image or clear from the previous sensor
            // is never applied to this one.
            m_itfSensor = itfSensor;
            m_imgCurImg = null;
            m_bImageChanged = false;
            m_bImageCleared = false;
            if (m_itfSensor != null)
            {
                this.tbName.Text = m_itfSensor.Name;
                this.tbModel.Text = m_itfSensor.Model;
                this.tbSerial.Text = m_itfSensor.SerialNumber;
                this.tbComment.Text = m_itfSensor.Comment;
                this.cbUniqueSensor.Checked = m_itfSensor.UniqueSensor;

                // The date must be set before the period, because SetCalibrationPeriod derives the
                // period from the expiration and dtpCalDate.Value.
                this.SetCalibrationDate(m_itfSensor.CalibrationDate);
                this.SetCalibrationPeriod(m_itfSensor.CalibrationExpiration);
                this.tbCalInitials.Text = m_itfSensor.CalibratorName;
                this.tbStorageLocation.Text = m_itfSensor.StorageLocation;

                this.SetPictureBoxImage((m_itfSensor as Perception.SensorManagement.Sensor).SensorImage);

                object channelName;
                // The channel name is stored as a generic setting; any value that is not a string
                // is shown as an empty box.
                m_itfSensor.GetSetting(PerceptionCommon.SensorSettingType.SENSORSETTING_CHANNEL_NAME, out channelName);
                string strChannelName = string.Empty;
                if (channelName is string)
                {
                    strChannelName = (string)channelName;
                }
                this.tbChannelName.Text = strChannelName;

                this.tbBarcode.Text = m_itfSensor.Barcode;

                this.SetCalibrationWarning();
            }
            else
            {
                this.tbName.Text = string.Empty;
                this.tbModel.Text = string.Empty;
                this.tbSerial.Text = string.Empty;
                this.tbComment.Text = string.Empty;
                this.cbUniqueSensor.Checked = false;

                this.SetPictureBoxImage(null);

                // With no sensor the picker shows today in Long format, so the fields read as a
                // real date, while the period reverts to not applicable.
                SetCalibrationDate( DateTime.Today );
                SetCalibrationPeriod( DateTime.MinValue );

                this.tbCalInitials.Text = string.Empty;
                this.tbStorageLocation.Text = string.Empty;
                this.tbChannelName.Text = string.Empty;
                this.tbBarcode.Text = string.Empty;
            }

            // Clearing Modified after the programmatic fills means Apply writes back only text the
            // user types later.
            this.tbName.Modified = false;
            this.tbModel.Modified = false;
            this.tbSerial.Modified = false;
            this.tbComment.Modified = false;
            this.tbCalInitials.Modified = false;
            this.tbStorageLocation.Modified = false;
            this.tbChannelName.Modified = false;
            this.tbBarcode.Modified = false;

            // The text fields follow only the read/write right, and they are updated here rather
            // than in SetRestrictions.
            this.cbUniqueSensor.Enabled = this.tbName.Enabled = this.tbModel.Enabled = this.tbSerial.Enabled =
                this.tbComment.Enabled = this.tbCalInitials.Enabled = this.tbStorageLocation.Enabled =
                this.tbChannelName.Enabled = this.tbBarcode.Enabled = this.IsReadWrite();

            // The header group and the calibration panel are editable only for a sensor whose
            // status has the SLAVE bit set and the CCQM bit clear, and only with read/write
            // rights; otherwise both containers are disabled whatever the text fields say.
            this.hgbGeneralInfo.Enabled = ((SplitContainer)this.AnimatedMoreLessControl).Panel2.Enabled =
                (m_itfSensor != null && (m_itfSensor.Status & PerceptionCommon.SensorStatus.SENSOR_STATUS_SLAVE) == PerceptionCommon.SensorStatus.SENSOR_STATUS_SLAVE &&
                 (m_itfSensor.Status & PerceptionCommon.SensorStatus.SENSOR_STATUS_CCQM) != PerceptionCommon.SensorStatus.SENSOR_STATUS_CCQM &&
                 this.IsReadWrite()); 
        } // SetCurrentSensor
        //==============================================================================
        //
        //  Shows a warning icon if the calibration has expired
        /*****************************************************************************/
        private void SetCalibrationWarning()
        {
            // An expired calibration shows the warning icon and adds a warning line to the
            // more/less button tooltip, so the warning is visible even while the calibration panel
            // is collapsed.
            if (this.NeedsCalibration( this.GetCalibrationExpiration() ))
            {
                this.pcbCalibrationDateExpired.Image = Perception.Sheets.Sensors.Properties.Resources.InvalidWarning_icon_16x16;
                toolTip1.SetToolTip(this.AnimatedMoreLessControl.m_btnMoreLess, Perception.Sheets.Sensors.Properties.Resources.IDS_MORELESSBTN_TTTEXT
                    + Environment.NewLine + Perception.Sheets.Sensors.Properties.Resources.IDS_MORELESSBTN_TTTEXT_WARNING);
            }
            else
            {
                this.pcbCalibrationDateExpired.Image = null;
                toolTip1.SetToolTip(this.AnimatedMoreLessControl.m_btnMoreLess, Perception.Sheets.Sensors.Properties.Resources.IDS_MORELESSBTN_TTTEXT);
            }
        }
        //==============================================================================
        //
        //  Checks for need calibration
        /*****************************************************************************/
        private bool NeedsCalibration(DateTime CalibrationExperation)
        {
            // A DateTime.MinValue expiration, as GetCalibrationExpiration returns for no date or
            // for not applicable, never counts as expired.
            if (this.dtpCalDate.Value.Equals(DateTime.MinValue) || CalibrationExperation.Equals(DateTime.MinValue))
            {
                return false;
            }

            // Expired means strictly earlier than the current time, so an expiration later today
            // is not yet flagged.
            if (CalibrationExperation.CompareTo(DateTime.Now) < 0)
            {
                return true;
            }

            return false;
        }
        //==============================================================================
        //
        //  Returns the dtpCalDate Min and Max constrained dateTime.  note that
        //  dtpCalDate returns the current date and time if dtpCalDate.Value is SqlDateTime.MinValue
        /*****************************************************************************/
        private DateTime GetCalibrationDate(DateTime dateTime)
        {
            // DateTime.MinValue means no calibration date; the picker still needs some in-range
            // value, so the current time is used and the Custom format hides it.
            if (dateTime == DateTime.MinValue)
            {
                return DateTime.Now;
            }
            else if (dateTime < this.dtpCalDate.MinDate ||
                     dateTime > this.dtpCalDate.MaxDate)
            {
                return DateTime.Now;
            }

            return dateTime;
        }
        //==============================================================================
        //
        //  Sets the dtpCalDate
        /*****************************************************************************/
        private void SetCalibrationDate( DateTime dateTime )
        {
            // The format carries the "no date" state: GetCalibrationExpiration and Apply treat
            // Custom as no calibration date whatever Value holds.
            this.dtpCalDate.Format = ( dateTime == DateTime.MinValue ?
                         DateTimePickerFormat.Custom : DateTimePickerFormat.Long);

            DateTime calDate = this.GetCalibrationDate(dateTime);
            try
            {

                // Assigning Value raises ValueChanged, which refreshes the warning and raises
                // SensorInformationChanged; exceptions are swallowed and leave the previous value
                // in place.
                this.dtpCalDate.Value = calDate;

            }
            catch { }
        }
        //==============================================================================
        //
        //  Selects the calibration period index ( 0 = not applicable
        //  (default display value), and 1 - 6 for 1 - 36 months
        /*****************************************************************************/
        private void SetCalibrationPeriod( DateTime dateTime )
        {
            // The Text is set as well as the item, so free text left from an earlier custom day
            // count is replaced.
            this.cbCalPeriod.SelectedItem = this.cbCalPeriod.Items[ 0 ];
            this.cbCalPeriod.Text = this.cbCalPeriod.SelectedItem.ToString();

            // Without both dates there is no period to derive, so not applicable stays selected.
            if (this.dtpCalDate.Value == DateTime.MinValue ||
                dateTime == DateTime.MinValue)
            {
                return;
            }

            bool bNonStandardMonths = false;
            // MonthDifference reports the whole months between the expiration and the calibration
            // date, and the flag marks a gap that is not whole months.
            int nMonthsDiff = CalPeriod.MonthDifference(dateTime, this.dtpCalDate.Value, out bNonStandardMonths);

            int index = 0;
            if (!bNonStandardMonths)
            {
                // match calibration period.
                for (int i = 0; i < this.cbCalPeriod.Items.Count; i++)
                {
                    CalPeriod cp = this.cbCalPeriod.Items[i] as CalPeriod;
                    if (this.cbCalPeriod != null)
                    {
                        if (nMonthsDiff == cp.Months)
                        {
                            index = i;
                            break;
                        }
                    }
                }
            }

            // Index 0 remains when there is no whole-month match; a positive day gap is then shown
            // as free text, for example 45 days becomes "45 " followed by the days suffix, and a
            // zero or negative gap keeps not applicable.
            if (index == 0)
            {
                int days = dateTime.Subtract(this.dtpCalDate.Value).Days;
                if (days > 0)
                {
                    // Clearing SelectedItem makes the combo hold free text, which
                    // GetCalibrationExpiration then parses as a day count.
                    this.cbCalPeriod.SelectedItem = null;
                    this.cbCalPeriod.Text = ConvertDaysToString(days);
                }
            }
            else
            {
                this.cbCalPeriod.SelectedIndex = index;
            }
        }
        //==============================================================================
        //
        //  returns the calibration Expiration, based on calibration date and expiration
        //  period.  If no expiration period selected, returns DateTime.MinValue
        //  Expiration period = current month + selected month.
        /*****************************************************************************/
        private DateTime GetCalibrationExpiration()
        {
            // Custom format means no calibration date, and without a date there is no expiration.
            if (this.dtpCalDate.Format == DateTimePickerFormat.Custom)
            {
                return DateTime.MinValue;
            }

            if (cbCalPeriod == null)
            {
                return DateTime.MinValue;
            }

            if (cbCalPeriod.SelectedItem is CalPeriod )
            {
                // calibration Period.
                CalPeriod cp = cbCalPeriod.SelectedItem as CalPeriod;
                // Only the not applicable entry has a negative month count.
                if (cp.Months < 0)
                {
                    return DateTime.MinValue;
                }

                // AddMonths clamps to the end of a shorter month, so the 31st plus one month can
                // land on the 28th, 29th or 30th.
                return this.dtpCalDate.Value.AddMonths(cp.Months);
            }
            else if (cbCalPeriod.Text != null)
            {
                //custom Period
                return this.dtpCalDate.Value.AddDays(this.ConvertStringToDays(this.cbCalPeriod.Text));
            }

            return DateTime.MinValue;

        } 
        //==============================================================================
        //
        /// \function               GeneralInfoUserControl::Apply
        //
        /// \return         bool, if apply occured
        //
        //  \brief
        //          To save the GeneralInformation to the corresponding sensor
        //
        /*****************************************************************************/
        internal bool Apply()
        {
            // Returns false only when no sensor is set; in every other case the method returns
            // true, even when nothing was written.
            if (m_itfSensor == null)
            {
                return false;
            }

            if (this.tbName.Modified == true)
            {
                m_itfSensor.Name = this.tbName.Text;
            }

            if (this.tbSerial.Modified == true)
            {
                m_itfSensor.SerialNumber = this.tbSerial.Text;
            }

            if (this.tbComment.Modified == true)
            {
                m_itfSensor.Comment = this.tbComment.Text;
            }

            if ( this.tbModel.Modified == true )
            {
                m_itfSensor.Model = this.tbModel.Text;
            }

            if (this.tbStorageLocation.Modified == true)
            {
                m_itfSensor.StorageLocation = this.tbStorageLocation.Text;
            }
            
            // An empty channel name is written as a null setting rather than as an empty string.
            if (this.tbChannelName.Modified == true)
            {
                object objChannelName = null;
                if (!string.IsNullOrEmpty(this.tbChannelName.Text))
                {
                    objChannelName = this.tbChannelName.Text;
                }
                    
                m_itfSensor.SetSetting(PerceptionCommon.SensorSettingType.SENSORSETTING_CHANNEL_NAME, objChannelName);
            }

            if (this.tbBarcode.Modified == true)
            {
                m_itfSensor.Barcode = this.tbBarcode.Text;
            }

            // Custom format is stored as DateTime.MinValue, the value SetCalibrationDate reads
            // back as "no date".
            DateTime CalibrationDate = (this.dtpCalDate.Format == DateTimePickerFormat.Custom) ?
                DateTime.MinValue : this.dtpCalDate.Value;

            if (m_itfSensor.CalibrationDate != CalibrationDate)
            {
                m_itfSensor.CalibrationDate = CalibrationDate;
            }

            // The expiration is recomputed from the current picker and combo state rather than
            // tracked through edits, and it is written only when it differs from the stored value.
            DateTime CalibrationExpiration = this.GetCalibrationExpiration();

            if (m_itfSensor.CalibrationExpiration != CalibrationExpiration)
            {
                m_itfSensor.CalibrationExpiration = CalibrationExpiration;
            }

            if ( this.tbCalInitials.Modified == true )
            {
                m_itfSensor.CalibratorName = this.tbCalInitials.Text;
            }
        
            if ( m_itfSensor.UniqueSensor != this.cbUniqueSensor.Checked )
            {
                m_itfSensor.UniqueSensor = this.cbUniqueSensor.Checked;
            }

            // A pending loaded image takes precedence; a clear is written only when no image is
            // waiting.
            if( m_bImageChanged == true &&
                m_imgCurImg != null )
            {
                (m_itfSensor as Perception.SensorManagement.Sensor).SensorImage = m_imgCurImg;
                // Dropping the reference stops a second Apply from storing the same image again.
                m_imgCurImg = null;
            }
            else if( m_bImageCleared == true )
            {
                (m_itfSensor as Perception.SensorManagement.Sensor).SensorImage = null;
            }

            return true;
        } // Apply
        //==============================================================================
        //
        /// \function               GeneralInfoUserControl::LoadSensorImage
        //
        //  \brief
        //          Loads the selected image
        //
        /*****************************************************************************/
        public void LoadSensorImage()
        {
            // The dialog is created once, with a single-selection image filter that starts in the
            // user's Pictures folder.
            if (m_ofdImage == null)
            {
                m_ofdImage = new OpenFileDialog();
                m_ofdImage.Filter = Perception.Sheets.Sensors.Properties.Resources.IDS_LOAD_SENSOR_IMAGE_FILTER;
                m_ofdImage.Multiselect = false;

                Environment.SpecialFolder folder = System.Environment.SpecialFolder.MyPictures;
                string path = Environment.GetFolderPath(folder);
               
                m_ofdImage.InitialDirectory = path;
            }

            if (m_ofdImage.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // The file is opened as a bitmap and then scaled into the 100x100 box before
                    // it is shown and kept as the pending image.
                    m_imgCurImg = new Bitmap(m_ofdImage.FileName);
                    m_imgCurImg = ClipImage(m_imgCurImg);
                    AddSensorImageToPictureBox(m_imgCurImg);
                    // Raised only after a successful load; a file that fails to load is reported
                    // through the assert helper and leaves no pending image.
                    TriggerInformationChangedEvent();
                }
                catch (Exception ex)
                {
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    m_imgCurImg = null;
                }
            }
            else
            {
                // Cancelling the dialog drops any image loaded earlier and not yet applied, and the
                // picture shows the sensor's stored image again.
                if (m_bImageChanged == true)
                {
                    m_bImageChanged = false;
                    this.SetPictureBoxImage(m_itfSensor == null ? null : (m_itfSensor as Perception.SensorManagement.Sensor).SensorImage);
                }
                m_imgCurImg = null;
            }
        } // LoadSensorImage
        //==============================================================================
        //
        /// \function               GeneralInfoUserControl::ClearSensorImage
        //
        //  \brief
        //          Cleanups the PictureBox and enables the default background image
        //
        /*****************************************************************************/
        public void ClearSensorImage()
        {
            // With Image null the picture box shows its photo-frame background image again.
            this.pcbSensorImage.Image = null;
            m_bImageCleared = true;

            // m_imgCurImg may still hold a loaded image, but Apply checks m_bImageChanged first,
            // so after a clear it writes null.
            if (m_bImageChanged == true)
            {
                m_bImageChanged = false;
            }
            TriggerInformationChangedEvent();
        } // ClearSensorImage

        private Image ClipImage(Image img)
        {
            if (img == null)
            {
                return null;
            }

            // ClipImage scales to fit a 100x100 box while keeping the aspect ratio. Images that
            // already fit keep their size. If the image is relatively taller than the box, the width
            // is scaled by the height ratio, so 200x400 becomes 50x100. Otherwise the height is
            // scaled by the width ratio.
            int iNewWidth = this.m_iImageClippingWidth;
            int iNewHeight = this.m_iImageClippingHeight;

            // An image that already fits, such as 80x60, keeps its size and is only copied.
            if (img.Width <= iNewWidth && img.Height <= iNewHeight)
            {
                iNewWidth = img.Width;
                iNewHeight = img.Height;
            }
            else if (img.Height * this.m_iImageClippingWidth > img.Width * this.m_iImageClippingHeight)
            {
                // A relatively tall image is scaled by height, so its width stays within the box.
                // For example, 200x1000 gives 20x100.
                iNewWidth = img.Width * this.m_iImageClippingHeight / img.Height;
            }
            else
            {
                // A wide image is scaled by width, and integer division truncates; for example,
                // 150x101 gives a height of 10100 / 150 = 67, so the result is 100x67.
                iNewHeight = img.Height * this.m_iImageClippingWidth / img.Width;
            }

            // Draws the source into a new bitmap of the computed size, so the caller gets a
            // separate scaled copy.
            return new Bitmap(img, iNewWidth, iNewHeight);
        }
        //==============================================================================
        //
        /// \function               GeneralInfoUserControl::AddSensorImageToPictureBox
        //
        /// \param[in/out]          Image img, that should be added to the picture box
        //
        //  \brief
        //          Adds the image to the pictureBox
        //
        /*****************************************************************************/
        private void AddSensorImageToPictureBox(Image img)
        {
            // A null image changes neither the picture nor the flags.
            if (img == null)
            {
                return;
            }

            this.SetPictureBoxImage(img);

            // Marks the image for Apply and cancels any earlier clear, so the newest action is the
            // one written.
            m_bImageChanged = true;

            if (m_bImageCleared == true)
            {
                m_bImageCleared = false;
            }
        } // AddSensorImageToPictureBox
        //==============================================================================
        //
        //  Keeps the more/less control as wide as this control
        /*****************************************************************************/
        protected override void OnSizeChanged(EventArgs e)
        {
            // The base call runs first so that the resize is processed before the child width is
            // updated.
            base.OnSizeChanged(e);
            this.AnimatedMoreLessControl.Width = this.Width;
        }

        private void SetPictureBoxImage(Image img)
        {
            if (img == null)
            {
                this.pcbSensorImage.Image = null;
                return;
            }

            // padding border
            int left = 10;
            // Both offsets start with a 10-pixel border, and half of any leftover space is added
            // so the image is centred in the 100x100 area.
            int padTop = 10;

            Image imgClip = img;

            // Stored sensor images larger than the box are scaled here for display only;
            // m_imgCurImg is left untouched.
            if (img.Width > m_iImageClippingWidth ||
                img.Height > m_iImageClippingHeight)
            {
                imgClip = ClipImage(img);
            }

            if (imgClip.Width != m_iImageClippingWidth ||
                imgClip.Height != m_iImageClippingHeight)
            {
                // For example, a 50x100 image gets a left offset of 10 + 25 = 35 and a top offset
                // of 10.
                left += (m_iImageClippingWidth - imgClip.Width)  / 2;
                padTop += (m_iImageClippingHeight - imgClip.Height)  / 2;
            }

            this.pcbSensorImage.Padding = new Padding(left, padTop, 0, 0); 
            this.pcbSensorImage.Image = imgClip;
        }
        //==============================================================================
        //
        /// \function               GeneralInfoUserControl::tsmLoadImage_Click
        //
        /// \param[in]  object sender
        /// \param[in]  EventArgs e
        //
        //  \brief
        //          Loads the selected image
        //
        /*****************************************************************************/
        private void tsmLoadImage_Click(object sender, EventArgs e)
        {
            // Shared by the Load menu item and the picture double-click.
            this.LoadSensorImage();
        } // tsmLoadImage_Click
        //==============================================================================
        //
        /// \function               GeneralInfoUserControl::tsmClearImage_Click
        //
        /// \param[in]      object sender
        /// \param[in]      EventArgs e
        //
        //  \brief
        //          Cleanups the PictureBox and enables the default background image
        //
        /*****************************************************************************/
        private void tsmClearImage_Click(object sender, EventArgs e)
        {
            this.ClearSensorImage();
        } // tsmClearImage_Click

        internal void TriggerInformationChangedEvent()
        {
            // Raised only when there are subscribers, and synchronously on the calling UI thread.
            if (this.SensorInformationChanged != null)
            {
                this.SensorInformationChanged();
            }
        }

        private void dtpCalDate_CloseUp(object sender, EventArgs e)
        {
            // Closing the drop-down switches to Long format, so a date counts as set even if the
            // user picked the value already shown.
            this.dtpCalDate.Format = DateTimePickerFormat.Long;
            this.TriggerInformationChangedEvent();
        }

        private void cbCalPeriod_Validated(object sender, EventArgs e)
        {
            // The day-count text is normalised only when no list entry is selected: empty text
            // becomes 0 days, and text that does not parse becomes 1 day.
            this.dtpCalDate.ShowUpDown = false;

            if( ! (this.cbCalPeriod.SelectedItem is CalPeriod ))
            {
                string strDays = this.cbCalPeriod.Text;
                if (string.IsNullOrEmpty(strDays))
                {
                    strDays = "0";
                }
                int days = ConvertStringToDays(strDays);

                            this.cbCalPeriod.SelectedItem = null;
                // Assigning Text raises TextChanged, which raises SensorInformationChanged.
                this.cbCalPeriod.Text = this.ConvertDaysToString(days);
            }

            // Runs for list entries too, because typing can change the expiration without
            // SelectionChangeCommitted firing.
            this.SetCalibrationWarning();
        }

        private string ConvertDaysToString( int nDays )
        {
            // Produces "N " followed by the localized days suffix; ConvertStringToDays removes
            // that suffix again.
            return string.Format("{0} " + Perception.Sheets.Sensors.Properties.Resources.IDS_CALIBRATION_DAYS
               , nDays.ToString());
        }

        private int ConvertStringToDays(string strDays)
        {
            if (!string.IsNullOrEmpty(strDays))
            {
                // After the suffix is removed, text such as "45 " remains; int.TryParse accepts
                // surrounding whitespace and returns 45.
                strDays = strDays.Replace( Perception.Sheets.Sensors.Properties.Resources.IDS_CALIBRATION_DAYS, string.Empty);
            }

            int iDays = 0;
            // Null or non-numeric text gives 1 day, while a negative number parses and puts the
            // expiration before the calibration date.
            if (!int.TryParse(strDays, out iDays))
            {
                iDays = 1;
            }
            return iDays;
        }

        private void cbCalPeriod_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Fires only on user selection from the list, not on the programmatic changes made in
            // SetCalibrationPeriod.
            this.SetCalibrationWarning();
            this.TriggerInformationChangedEvent();
        }

        private void cbCalPeriod_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void dtpCalDate_ValueChanged(object sender, EventArgs e)
        {
            // Fires for programmatic assignments from SetCalibrationDate as well as for user
            // edits.
            this.SetCalibrationWarning();
            this.TriggerInformationChangedEvent();
        }

        private void SensorInformationTextChanged(object sender, EventArgs e)
        {
            this.TriggerInformationChangedEvent();
        }

        public RestrictionsType Restrictions
        {
            get { return m_Restrictions; }
            set
            {
                // Assigning the same value again does nothing, so SetRestrictions runs only on an
                // actual change.
                if (m_Restrictions != value)
                {
                    m_Restrictions = value;
                    this.SetRestrictions();
                }
            }
        } // Restrictions

        /// <summary>
        /// Forwards the rights to the more/less control when it supports them and locks the picture
        /// box, which disables both its double-click and its context menu; the text fields follow
        /// on the next SetCurrentSensor call.
        /// </summary>
        private void SetRestrictions()
        {
            bool bReadWrite = this.IsReadWrite();
            if (this.AnimatedMoreLessControl is IRestrictions)
            {
                ((IRestrictions)this.AnimatedMoreLessControl).Restrictions = this.m_Restrictions;
            }
            this.pcbSensorImage.Enabled = bReadWrite;
        }

        private bool IsReadWrite()
        {
            // Every value other than RightsReadOnly counts as writable.
            return (this.m_Restrictions != RestrictionsType.RightsReadOnly);
        }
     
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The cached file dialog is not among the designer components, so it is disposed
                // here on its own.
                if (m_ofdImage != null)
                {
                    m_ofdImage.Dispose();
                    m_ofdImage = null;
                }

                if (components != null)
                {
                    // Disposes the designer-owned tooltip and context menu; the child controls are
                    // disposed by the base class.
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
