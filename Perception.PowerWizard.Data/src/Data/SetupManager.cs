using System.Collections.Generic;

namespace Perception.PowerWizard.Data
{
    public class SetupManager
    {
        private string _up1 = string.Empty;
        private string _up2 = string.Empty;
        private string _up3 = string.Empty;
        private string _y_Mech = string.Empty;
        private int _polePairs = 1;

        public SetupManager()
        {
        }

        public string Up1
        {
            get { return _up1; }
            set { _up1 = value; }
        }

        public string Up2
        {
            get { return _up2; }
            set { _up2 = value; }
        }

        public string Up3
        {
            get { return _up3; }
            set { _up3 = value; }
        }

        public string Y_Mech
        {
            get { return _y_Mech; }
            set { _y_Mech = value; }
        }

        public int PolePairs
        {
            get { return _polePairs; }
            set { _polePairs = value; }
        }

        /// <summary>
        /// Appends to the given list without clearing it; calling it twice duplicates every row.
        /// </summary>
        internal void CreateFormulas(List<OffsetAngleFormula> lstFormulas)
        {
            CreateFormulasCrossReferences(lstFormulas);

        }

        /// <summary>
        /// Rows are added in dependency order, so each formula appears after the formulas it
        /// references. Entries with only text are comment or region rows; "" entries are blank
        /// lines.
        /// </summary>
        private void CreateFormulasCrossReferences(List<OffsetAngleFormula> lstReviewFormulas)
        {
            // #region tmpx_ functions Formula offset angle calculations
            lstReviewFormulas.Add(new OffsetAngleFormula("#region tmpx_ functions Formula offset angle calculations"));

            // #region Input signal assignment
            lstReviewFormulas.Add(new OffsetAngleFormula("#region Input signal assignment"));

            // Define if Bessel  filtering has to be used: "1" = Using filter and "0" is not using filter
            lstReviewFormulas.Add(new OffsetAngleFormula("Define if Bessel  filtering has to be used: \"1\" = Using filter and \"0\" is not using filter"));

            // In post analysis it is possible to use the Bessel filter phase-less, this means no time shift.
            lstReviewFormulas.Add(new OffsetAngleFormula("In post analysis it is possible to use the Bessel filter phase-less, this means no time shift."));

            // tmpx_Use_Filter
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_Use_Filter", "0"));

            // tmpx_u_p1
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_u_p1", "@IIF( Formula.tmpx_Use_Filter; @FilterBesselLP(" + _up1 + "; 1; 500; 1); " + _up1 + ")"));

            // tmpx_u_p2
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_u_p2", "@IIF( Formula.tmpx_Use_Filter; @FilterBesselLP(" + _up2 + "; 1; 500; 1); " + _up2 + ")"));

            // tmpx_u_p3
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_u_p3", "@IIF( Formula.tmpx_Use_Filter; @FilterBesselLP(" + _up3 + "; 1; 500; 1); " + _up3 + ")"));

            lstReviewFormulas.Add(new OffsetAngleFormula(""));

            // tmpx_γ_mech
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_γ_mech", _y_Mech ?? ""));

            // #endregion
            lstReviewFormulas.Add(new OffsetAngleFormula("#endregion"));

            lstReviewFormulas.Add(new OffsetAngleFormula(""));

            // #region Offset Determination
            lstReviewFormulas.Add(new OffsetAngleFormula("#region Offset Determination (Doe J.)\t"));

            // Number of pole pairs (can be seen by regarding the measured data sheet --> 4 electrical periods in one mechanical period)
            lstReviewFormulas.Add(new OffsetAngleFormula("Number of pole pairs (can be seen by regarding the measured data sheet --> 4 electrical periods in one mechanical period)"));

            // tmpx_n_PolePairs
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_n_PolePairs", string.Format("{0}", _polePairs)));

            lstReviewFormulas.Add(new OffsetAngleFormula(""));

            // Electrical Angle (Modulo to limit the angle to the interval between 0° and 360 °)
            lstReviewFormulas.Add(new OffsetAngleFormula("Electrical Angle (Modulo to limit the angle to the interval between 0° and 360 °)"));

            // tmpx_γ_mech_el
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_γ_mech_el", "@Modulo(Formula.tmpx_γ_mech * Formula.tmpx_n_PolePairs; 360)", "degree"));

            lstReviewFormulas.Add(new OffsetAngleFormula(""));

            lstReviewFormulas.Add(new OffsetAngleFormula("Angle of the induced voltage space vector (back-EMF)"));
            lstReviewFormulas.Add(new OffsetAngleFormula("1. Determination of the angle of the space vector by use of the function SpaceVectorTransformation (result in rad)"));
            lstReviewFormulas.Add(new OffsetAngleFormula("2. Dividing by Pi and multiplying with 180 delivers angle in degree between -180° and 180°"));
            lstReviewFormulas.Add(new OffsetAngleFormula("3. Adding 360 degree (or even 720 degree) does not influence the angle information, but delivers only positive angle values\t"));
            lstReviewFormulas.Add(new OffsetAngleFormula("4. Using Modulo limits the angle to the interval between 0° and 360 °"));
            // The transform result in rad is turned into degrees (-180 to 180), then shifted by
            // +360 and taken mod 360, giving 0 to 360.
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_γ_u_p", "@Modulo((@SpaceVectorTransformation(Formula.tmpx_u_p1; Formula.tmpx_u_p2; Formula.tmpx_u_p3; 4; 0) / System.Constants.Pi * 180) + 360; 360)", "degree"));

            lstReviewFormulas.Add(new OffsetAngleFormula(""));

            // Cycle Formula speed calculation is 2 kHz
            lstReviewFormulas.Add(new OffsetAngleFormula("Cycle Formula speed calculation is 2 kHz"));

            // tmpx_cycle_speed_eval
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_cycle_speed_eval", "@CycleInterval(Formula.tmpx_γ_u_p;0.5e-3)"));

            lstReviewFormulas.Add(new OffsetAngleFormula(""));

            // Mechanical speed
            lstReviewFormulas.Add(new OffsetAngleFormula("Mechanical speed"));

            // tmpx_n_mech
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_n_mech", "@CycleRPM(Formula.tmpx_γ_mech; 1; Formula.tmpx_cycle_speed_eval)", "rpm"));

            lstReviewFormulas.Add(new OffsetAngleFormula(""));

            // Electrical speed
            lstReviewFormulas.Add(new OffsetAngleFormula("Electrical speed"));

            // tmpx_n_el
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_n_el", "@CycleRPM(Formula.tmpx_γ_u_p;1;Formula.tmpx_cycle_speed_eval)", "rpm"));

            lstReviewFormulas.Add(new OffsetAngleFormula(""));

            // Angle of the flux linkage of the permanent magnets is lagging 90° compared to the back_EMF
            lstReviewFormulas.Add(new OffsetAngleFormula("Angle of the flux linkage of the permanent magnets is lagging 90° compared to the back_EMF"));

            // tmpx_γ_Ψ_p
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_γ_Ψ_p", "@Modulo(Formula.tmpx_γ_u_p - 90 * @Comparator(Formula.tmpx_n_mech; 0) + 360; 360)", "degree"));

            lstReviewFormulas.Add(new OffsetAngleFormula(""));

            // Calculate the offset between the angle of the flux linkage space vector and the electrical encoder angle (electrical offset)
            lstReviewFormulas.Add(new OffsetAngleFormula("Calculate the offset between the angle of the flux linkage space vector and the electrical encoder angle (electrical offset)"));

            // This returns a (flat) waveform of the offset over time, We use the mean to get to the offset we are looking for
            lstReviewFormulas.Add(new OffsetAngleFormula("This returns a (flat) waveform of the offset over time, We use the mean to get to the offset we are looking for"));

            // tmpx_γ_off
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_γ_off", "@Modulo(Formula.tmpx_γ_Ψ_p - Formula.tmpx_γ_mech_el + 360; 360)", "degree"));

            lstReviewFormulas.Add(new OffsetAngleFormula(""));

            // Determine start and end location to prevent unwanted values at the start or end of the signal
            lstReviewFormulas.Add(new OffsetAngleFormula("Determine start and end location to prevent unwanted values at the start or end of the signal"));

            // tmpx_CycleMaster
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_CycleMaster", "@CycleDetect(Formula.tmpx_u_p1)"));

            // tmpx_t_start
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_t_start", "@NextLvlCross(Formula.tmpx_CycleMaster; 0; 0; 1)"));

            // tmpx_t_end
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_t_end", "@PrevLvlCross(Formula.tmpx_CycleMaster; 1000; 0; 1)"));

            lstReviewFormulas.Add(new OffsetAngleFormula(""));

            // Check if the offset angle is greater then 5 degrees (Logical value)
            lstReviewFormulas.Add(new OffsetAngleFormula("Check if the offset angle is greater then 5 degrees (Logical value)"));

            // tmpx_γ_off_min_geq_treshhold
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_γ_off_min_geq_treshhold", "@GreaterEqualThan(@Min(@Abs(Formula.tmpx_γ_off); Formula.tmpx_t_start; Formula.tmpx_t_end); 5)"));

            // Take the average offset angle (Scalar)
            lstReviewFormulas.Add(new OffsetAngleFormula("Take the average offset angle (Scalar)"));

            // tmpx_γ_off_mean_Calc_normal
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_γ_off_mean_Calc_normal", "@Mean(Formula.tmpx_γ_off; Formula.tmpx_t_start; Formula.tmpx_t_end)", "degree"));

            // If the offset angle is less than 5 degrees than shift the offset trace up by 20 degrees, result is a waveform)
            lstReviewFormulas.Add(new OffsetAngleFormula("If the offset angle is less than 5 degrees than shift the offset trace up by 20 degrees, result is a waveform)"));

            // tmpx_γ_off_Shifted
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_γ_off_Shifted", "@Modulo(Formula.tmpx_γ_off + 20; 360)"));

            // Take again the average (Scalar value)
            lstReviewFormulas.Add(new OffsetAngleFormula("Take again the average (Scalar value)"));

            // tmpx_γ_off_Shifted_Mean
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_γ_off_Shifted_Mean", "@Mean( Formula.tmpx_γ_off_Shifted;Formula.tmpx_t_start; Formula.tmpx_t_end)"));

            // Shift the average back by 20 degrees
            lstReviewFormulas.Add(new OffsetAngleFormula("Shift the average back by 20 degrees"));

            // tmpx_γ_off_mean_Calc_small
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_γ_off_mean_Calc_small", "@Modulo(Formula.tmpx_γ_off_Shifted_Mean - 20 + 360; 360)", "degree"));

            // If the minimum value of the offset is above 5 then use the normal offset value els use the small offset value
            lstReviewFormulas.Add(new OffsetAngleFormula("If the minimum value of the offset is above 5 then use the normal offset value els use the small offset value"));

            // tmpx_γ_off_mean_Calc
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_γ_off_mean_Calc", "@IIF(Formula.tmpx_γ_off_min_geq_treshhold; Formula.tmpx_γ_off_mean_Calc_normal; Formula.tmpx_γ_off_mean_Calc_small)", "degree"));

            lstReviewFormulas.Add(new OffsetAngleFormula(""));

            // Place holder for entered value via user interface
            lstReviewFormulas.Add(new OffsetAngleFormula("Place holder for entered value via user interface"));

            // tmpx_γ_off_mean_Manual
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_γ_off_mean_Manual", "\"Not used\""));

            // Either use the calculated angel correction or the manually entered value.
            lstReviewFormulas.Add(new OffsetAngleFormula("Either use the calculated angel correction or the manually entered value."));

            // tmpx_γ_off_mean
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_γ_off_mean", "@IIF(Formula.tmpx_γ_off_mean_Manual + 0.0000001; Formula.tmpx_γ_off_mean_Manual; Formula.tmpx_γ_off_mean_Calc)", "degree"));

            lstReviewFormulas.Add(new OffsetAngleFormula(""));

            // Offset related to the mechanical angle
            lstReviewFormulas.Add(new OffsetAngleFormula("Offset related to the mechanical angle"));

            // tmpx_γ_off_mech
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_γ_off_mech", "Formula.tmpx_γ_off / Formula.tmpx_n_PolePairs", "degree"));

            // tmpx_γ_off_mech_mean
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_γ_off_mech_mean", "Formula.tmpx_γ_off_mean / Formula.tmpx_n_PolePairs", "degree"));

            lstReviewFormulas.Add(new OffsetAngleFormula(""));

            // Compensation of the mechanical offset
            lstReviewFormulas.Add(new OffsetAngleFormula("Compensation of the mechanical offset"));

            // tmpx_γ_mech_comp
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_γ_mech_comp", "@Modulo( Formula.tmpx_γ_mech + Formula.tmpx_γ_off_mech_mean; 360)", "degree"));

            lstReviewFormulas.Add(new OffsetAngleFormula(""));

            // Compensation of the electrical offset
            lstReviewFormulas.Add(new OffsetAngleFormula("Compensation of the electrical offset"));

            // tmpx_γ_el_comp
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_γ_el_comp", "@Modulo(Formula.tmpx_γ_mech * Formula.tmpx_n_PolePairs + Formula.tmpx_γ_off_mean; 360)", "degree"));

            // tmpx_γ_el_comp_rad
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_γ_el_comp_rad", "Formula.tmpx_γ_el_comp / 180 * System.Constants.Pi", "degree"));

            // #endregion Offset Determination
            lstReviewFormulas.Add(new OffsetAngleFormula("#endregion Offset Determination (Doe J.)"));

            lstReviewFormulas.Add(new OffsetAngleFormula(""));

            // #region DQ0 transformation - "Amplitude",  "a-axis to d-axis alignment"
            lstReviewFormulas.Add(new OffsetAngleFormula("#region DQ0 transformation - \"Amplitude\",  \"a-axis to d-axis alignment\"\t"));

            // Output component "Direct"
            lstReviewFormulas.Add(new OffsetAngleFormula("Output component \"Direct\""));

            // tmpx_u_d
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_u_d", "@DQ0Transformation(Formula.tmpx_u_p1; Formula.tmpx_u_p2; Formula.tmpx_u_p3; Formula.tmpx_γ_el_comp_rad; 0; 0; 0)", "V"));

            // Output component "quadrature"
            lstReviewFormulas.Add(new OffsetAngleFormula("Output component \"quadrature\""));

            // tmpx_u_q
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_u_q", "@DQ0Transformation(Formula.tmpx_u_p1; Formula.tmpx_u_p2; Formula.tmpx_u_p3; Formula.tmpx_γ_el_comp_rad; 1; 0; 0)", "V"));

            // Output component "zero"
            lstReviewFormulas.Add(new OffsetAngleFormula("Output component \"zero\""));

            // tmpx_u_0
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_u_0", "@DQ0Transformation(Formula.tmpx_u_p1; Formula.tmpx_u_p2; Formula.tmpx_u_p3; Formula.tmpx_γ_el_comp_rad; 2; 0; 0)", "V"));

            // #endregion
            lstReviewFormulas.Add(new OffsetAngleFormula("#endregion"));

            lstReviewFormulas.Add(new OffsetAngleFormula(""));

            // #region Plausibility Check "Range too big"
            lstReviewFormulas.Add(new OffsetAngleFormula("#region Plausibility Check \"Range too big\""));

            // tmpx_CycleMaster_abs
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_CycleMaster_abs", "@Abs(Formula.tmpx_CycleMaster; Formula.tmpx_t_start; Formula.tmpx_t_end)"));

            // tmpx_CycleMaster_abs_max
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_CycleMaster_abs_max", "@Max(Formula.tmpx_CycleMaster_abs; Formula.tmpx_t_start; Formula.tmpx_t_end)"));

            // tmpx_equal_CycleMaster_detected
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_equal_CycleMaster_detected", "@GreaterThan(Formula.tmpx_CycleMaster_abs_max; 0)"));

            // tmpx_equal_CycleMaster_detected_string
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_equal_CycleMaster_detected_string", "@IIF(Formula.tmpx_equal_CycleMaster_detected; \"OK\"; \"Decrease voltage range\")"));

            // #endregion
            lstReviewFormulas.Add(new OffsetAngleFormula("#endregion"));

            lstReviewFormulas.Add(new OffsetAngleFormula(""));

            lstReviewFormulas.Add(new OffsetAngleFormula(""));

            // #region Plausibility Check "Sense of Rotation"
            lstReviewFormulas.Add(new OffsetAngleFormula("#region Plausibility Check \"Sense of Rotation\""));

            // tmpx_n_el_mean
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_n_el_mean", "@Mean(Formula.tmpx_n_el; Formula.tmpx_t_start; Formula.tmpx_t_end)", "rpm"));

            // tmpx_n_mech_mean
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_n_mech_mean", "@Mean(Formula.tmpx_n_mech; Formula.tmpx_t_start; Formula.tmpx_t_end)", "rpm"));

            // tmpx_equal_sense_rot
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_equal_sense_rot", "@GreaterEqualThan((Formula.tmpx_n_el_mean * Formula.tmpx_n_mech_mean) / @Abs(Formula.tmpx_n_el_mean * Formula.tmpx_n_mech_mean); 0)"));

            // tmpx_equal_sense_rot_string
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_equal_sense_rot_string", "@IIF(Formula.tmpx_equal_sense_rot; \"OK\"; \"Invert mech. angle signal\")"));

            // #endregion
            lstReviewFormulas.Add(new OffsetAngleFormula("#endregion"));

            lstReviewFormulas.Add(new OffsetAngleFormula(""));

            // #region Calculate number of polepairs
            lstReviewFormulas.Add(new OffsetAngleFormula("#region Calculate number of polepairs"));

            // tmpx_polepairs
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_polepairs", "(@Abs(Formula.tmpx_n_el_mean / Formula.tmpx_n_mech_mean) + 0.5)-@Modulo(@Abs(Formula.tmpx_n_el_mean / Formula.tmpx_n_mech_mean) + 0.5; 1)"));

            // tmpx_correct_num_pole_pairs
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_correct_num_pole_pairs", "@LessEqualThan(@Abs(Formula.tmpx_n_PolePairs - Formula.tmpx_polepairs); 0.1)"));

            // tmpx_correct_num_pole_pairs_string
            lstReviewFormulas.Add(new OffsetAngleFormula("tmpx_correct_num_pole_pairs_string", "@IIF(Formula.tmpx_correct_num_pole_pairs; \"OK\"; \"Check number of polepairs\")"));

            // #endregion
            lstReviewFormulas.Add(new OffsetAngleFormula("#endregion"));

            // #endregion tmpx_ functions Formula offset angle calculations
            lstReviewFormulas.Add(new OffsetAngleFormula("#endregion tmpx_ functions Formula offset angle calculations"));
        }
    }
}
