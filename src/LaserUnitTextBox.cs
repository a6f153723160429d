/*
 * Numeric text box that keeps its value in standard units and shows it converted to the unit in
 * CurUnit through UnitService. The value lives in storedValue and is mirrored as a string in
 * Source, and Refresh parses Source (or Text when Source is null) into storedValue and renders it
 * rounded. Keystrokes and pastes are filtered as integer or decimal text. Verify runs on Enter, on
 * focus loss and when the window closes while the box is focused; it checks Min and Max and writes
 * accepted input back through ValueForInput into Source. On focus the text switches to a
 * finer-precision form for editing.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace Bravevia.Laser.CommonControls
{
    /// <summary>
    /// Custom control of the unit specific textbox
    /// </summary>
    public class LaserUnitTextBox : TextBox, ILaserElement, IDisposable
    {
        /// <summary>
        /// the average decimal of saved
        /// </summary>
        private const int ACCURACY = 9;
        /// <summary>
        /// whether the window is closed
        /// </summary>
        private bool isWindowClosed;
        /// <summary>
        /// 储存值
        /// </summary>
        private double storedValue;
        /// <summary>
        /// Initialization
        /// </summary>
        public LaserUnitTextBox()
        {
            // In the designer no handlers are attached; the Source and CurUnit change callbacks
            // also return early in design mode.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            this.SetValue(System.Windows.Input.InputMethod.IsInputMethodEnabledProperty, false);
            // Pastes and typed text both go through the same integer or decimal check, made on the
            // text as it would look after insertion.
            DataObject.AddPastingHandler(this, NumberTextBox_Pasting);
            this.PreviewTextInput += NumberTextBox_PreviewTextInput;
            // The host window is looked up on Loaded, when the control is in the visual tree.
            this.Loaded += LaserUnitTextBox_Loaded;
        }

        void LaserUnitTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                // Removing before adding keeps a single subscription when Loaded fires more than
                // once, for example after the control is reloaded.
                window.Closing -= LaserUnitTextBox_Closing;
                window.Closed -= LaserUnitTextBox_Closed;
                window.Closing += LaserUnitTextBox_Closing;
                window.Closed += LaserUnitTextBox_Closed;
            }
            // Reparses Source, or Text when Source is null, and redraws Text in the current unit.
            this.Refresh();
        }

        void LaserUnitTextBox_Closed(object sender, System.EventArgs e)
        {
            // Handlers are detached from the closed window so its events no longer refer to this
            // control.
            var window = sender as System.Windows.Window;
            window.Closing -= LaserUnitTextBox_Closing;
            window.Closed -= LaserUnitTextBox_Closed;
        }

        void LaserUnitTextBox_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only the focused box validates on close, because its latest typing has not yet gone
            // through Verify.
            if (this.IsFocused)
            {
                var errorMsg = string.Empty;
                // Set before Verify so that OnLostFocus, if it follows during closing, does not
                // show a second error box.
                isWindowClosed = true;
                if (!this.Verify(ref errorMsg))
                {
                    // The close is not cancelled here; rejected input has already been replaced by
                    // the stored value.
                    CustomMessageBox.ShowOK(errorMsg, "", Localizer.LS("UI.Controls.OK", "确定"), "Error");
                }
                // Another handler may still cancel the close, so the flag is cleared once the
                // close has run.
                this.Dispatcher.BeginInvoke(new Action(() => isWindowClosed = false));
            }

        }

        protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            // Space is swallowed so it never enters the text.
            if (e.Key == System.Windows.Input.Key.Space)
            {
                e.Handled = true;
                return;
            }
            // Enter commits the typed text through Verify; on failure the key is marked handled
            // and Text already shows the last stored value again.
            if(e.Key == System.Windows.Input.Key.Return)
            {
                var errorMsg = string.Empty;
                if(!this.Verify(ref errorMsg))
                {
                    CustomMessageBox.ShowOK(errorMsg, "", Localizer.LS("UI.Controls.OK", "确定"), "Error");
                    e.Handled = true;
                    return;
                }
            }
        }
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);      
            // SourcePropertyChanged ignores changes before initialization, so a Source set from
            // XAML is first parsed here.
            this.Refresh();
        }
        
        /// <summary>
        /// 刷新
        /// </summary>
        public void Refresh()
        {

            double parsed;
            // With no Source the current Text is taken as the value: Text "2" with Source null
            // sets storedValue to 2 and then shows MetricToSLU(2, CurUnit) rounded.
            if (this.Source == null)
            {
                if (string.IsNullOrEmpty(this.Text))
                {
                    return;
                }
                // Unparsable text leaves the stored value and Text as they were.
                if (!Double.TryParse(this.Text, out parsed))
                {
                    return;
                }
            }
            else if (!Double.TryParse(this.Source, out parsed))
            {
                return;
            }
            // Example: Source "25.4" sets storedValue to 25.4, and Text becomes MetricToSLU(25.4,
            // CurUnit) rounded to 3 decimals when UnitSystem is 0, otherwise to 4.
            storedValue = parsed;
            this.Text = this.ValueForShow.ToString();
           
        }
    
        /// <summary>
        ///  Be used for display
        /// </summary>
        private object ValueForShow
        {
            get
            {
                double parsed;
                if (Double.TryParse(this.ValueForStandard.ToString(), out parsed))
                {
                    // Display rounding is 3 decimals in unit system 0 and 4 otherwise.
                    return System.Math.Round(UnitService.MetricToSLU(parsed, this.CurUnit), UnitService.UnitSystem == 0 ? 3 : 4);
                }
                else
                {
                    return this.ValueForStandard;
                }
                
            }
        }
        /// <summary>
        /// Use to input
        /// </summary>
        private object ValueForInput
        {
            get
            {
                double parsed;
                if (Double.TryParse(this.ValueForStandard.ToString(), out parsed))
                {
                    // Editing precision is finer than display precision: 3 decimals in system 0,
                    // ACCURACY (9) otherwise, so a focused box can show 0.123456789 where the
                    // unfocused one shows 0.1235.
                    return System.Math.Round(UnitService.MetricToSLU(parsed, this.CurUnit), UnitService.UnitSystem == 0 ? 3 : ACCURACY);
                }
                else
                {
                    return this.ValueForStandard;
                }
            }
            set
            {
                double parsed;
                // The setter reads Text rather than the assigned value, so it must be used after
                // Text holds the input; unparsable text changes nothing.
                if (Double.TryParse(this.Text.Trim(), out parsed))
                {
                    this.ValueForStandard = parsed;
                }
                
            }
        }
        /// <summary>
        /// Value for the standard
        /// </summary>
        private double ValueForStandard
        {
            get
            {
                return storedValue;
            }
            set
            {
                // Empty Text means nothing was entered, so the stored value is kept.
                if (string.IsNullOrEmpty(Text))
                {
                    return;
                }
                double parsed;
                if (Double.TryParse(value.ToString(), out parsed))
                {
                    // Input is in the current unit, while storedValue is kept in standard units.
                    storedValue = UnitService.MetricFromSLU(parsed, this.CurUnit);
                    // Writing Source raises SourcePropertyChanged, which calls Refresh. Refresh
                    // reparses Source into storedValue and rewrites Text.
                    this.Source = storedValue.ToString();
                }
               
            }
        }
        /// <summary>
        /// 得到焦点事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnGotFocus(System.Windows.RoutedEventArgs e)
        {
            // While focused the box shows the input-precision value with up to nine decimals and
            // no trailing zeros, e.g. 12.5 rather than 12.5000.
            this.Text = Convert.ToDouble(this.ValueForInput).ToString("0.#########");

            base.OnGotFocus(e);

            e.Handled = true;
        }
        /// <summary>
        /// 失去焦点事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLostFocus(System.Windows.RoutedEventArgs e)
        {
            var errorMsg = string.Empty;
            if (!isWindowClosed)
            {
                if (!this.Verify(ref errorMsg))
                {
                    CustomMessageBox.ShowOK(errorMsg, "", Localizer.LS("UI.Controls.OK", "确定"), "Error");
                }
            }

            base.OnLostFocus(e);

            e.Handled = true;
        }
        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="errorMsg">错误信息</param>
        /// <returns>是否通过验证</returns>
        private bool Verify(ref String errorMsg)
        {
            var result = true;

            // CheckScope reads the typed Text, so it has to run before Text is rewritten below.
            if (!this.CheckScope(out errorMsg))
            {
                // Rejected input is discarded and the box shows the stored value again.
                this.Text = this.ValueForShow.ToString();
                result = false;
            }
            else
            {
                // Accepted text goes through ValueForInput into ValueForStandard and Source, and
                // Text is then redrawn at display precision.
                this.ValueForInput = this.Text;
                this.Text = this.ValueForShow.ToString();
            }

            return result;
        }

        /// <summary>
        /// 获取键盘焦点事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnGotKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            this.SelectionStart = 0;
            base.OnGotKeyboardFocus(e);

            e.Handled = true;
        } 
        /// <summary>
        /// 检查数值范围
        /// </summary>
        /// <returns></returns>
        private bool CheckScope(out string errorMsg)
        {
            // With neither bound set, any text passes, even text that is not a number.
            errorMsg = string.Empty;
            double valueD;
            //对数值范围进行判断
            if (this.Max == null && this.Min == null)
            {
                return true;
            }

            if (this.Max != null && this.Min != null)
            {
                // When both bounds are set with Max below Min, the range check is skipped and any
                // text passes.
                if (this.Max < this.Min)
                {
                    return true;
                }
            }

            if (Double.TryParse(this.Text.Trim(), out valueD))
            {
                // The typed value is first cut to the precision the box accepts with "F"
                // formatting, so "1.23456" becomes 1.235 in system 0. It is then converted from
                // the current unit into standard units, the units of Min and Max.
                var value = double.Parse(valueD.ToString("F" + (UnitService.UnitSystem == 0 ? 3 : ACCURACY)));
                value = UnitService.MetricFromSLU(value, this.CurUnit);

                if (this.Min != null && this.Max != null)
                {
                    // The bounds are converted into the current unit only for the message, shown
                    // with 3 or 4 decimals.
                    var minShown = UnitService.MetricToSLU((double)this.Min, this.CurUnit);
                    var maxShown = UnitService.MetricToSLU((double)this.Max, this.CurUnit);
                    if (value < this.Min || value > this.Max)   
                    {
                        errorMsg = string.Format(Localizer.LS("UI.LaserControls.InputRange", "验证失败: 输入值应在[{0},{1}]之间"), minShown.ToString("F" + (UnitService.UnitSystem == 0 ? 3 : 4)), maxShown.ToString("F" + (UnitService.UnitSystem == 0 ? 3 : 4)));
                        return false;
                    }
                }
                else if (this.Min == null)
                {
                    var maxShown = UnitService.MetricToSLU((double)this.Max, this.CurUnit);
                    if (value > this.Max)
                    {
                        errorMsg = string.Format(Localizer.LS("LaserUI.Controls.ParamInputValueRange_OMax", "验证失败: 输入值应小于({0})"), maxShown.ToString("F" + (UnitService.UnitSystem == 0 ? 3 : 4)));
                        return false;
                    }
                }
                else
                {
                    // Here only Min is set.
                    if (value < this.Min){
                        var minShown = UnitService.MetricToSLU((double)this.Min, this.CurUnit);
                        errorMsg = string.Format(Localizer.LS("LaserUI.Controls.ParamInputValueRange_OMin", "验证失败: 输入值应大于({0})"), minShown.ToString("F" + (UnitService.UnitSystem == 0 ? 3 : 4)));
                        return false;
                    }
                }
            }
            else
            {
                // Non-numeric text, such as a lone "-" that typing allows, fails whenever a bound
                // is set.
                errorMsg = Localizer.LS("UI.Controls.InvalidValue", "验证失败: 不是一个有效的值");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 切换显示单位
        /// </summary>
        private void ChangeUnit()
        {
            // storedValue is kept in standard units, so a unit change only re-renders it and the
            // stored value stays the same.
            this.Text = this.ValueForShow.ToString();
        }

        /// <summary>
        /// 粘贴事件
        /// </summary>
        public void NumberTextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {

            // The clipboard text is checked as if inserted at the caret or over the selection; if
            // it fails, the whole paste is cancelled.
            string textData = (string)e.DataObject.GetData(typeof(string));
            if (!this.IsInteger)
            {
                if (!SetIsDecimal(textData))
                {
                    e.CancelCommand();
                    return;
                }
            }
            else
            {
                if (!SetIsInteger(textData))
                {
                    e.CancelCommand();
                    return;
                }
            }
        }

        private void NumberTextBox_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            if (this.IsInteger)
            {
                this.IntegerInput(e);
                return;
            }
            this.DecimalInput(e);
        }

        /// <summary>
        /// 小数输入
        /// </summary>
        private void DecimalInput(System.Windows.Input.TextCompositionEventArgs e)
        {
            if (!SetIsDecimal(e.Text))
            {
                e.Handled = true;
                return;
            }
            e.Handled = false;
        }

        /// <summary>
        /// 整数输入
        /// </summary>
        private void IntegerInput(System.Windows.Input.TextCompositionEventArgs e)
        {
            if (!SetIsInteger(e.Text))
            {
                e.Handled = true;
                return;
            }

            e.Handled = false;
        }

        /// <summary>
        /// 判断输入后是否为整数
        /// </summary>
        protected bool SetIsInteger(string text)
        {
            int number = 0;
            string newText = string.Empty;
            if (!string.IsNullOrEmpty(this.SelectedText))
            {
                // With a selection, the selected part is replaced by the new text; otherwise the
                // text is inserted at the caret.
                var before = this.Text.Substring(0, this.SelectionStart);
                var after = this.Text.Substring(this.SelectionStart + this.SelectionLength);
                newText = before + text + after;
            }
            else
            {
                newText = this.Text.Insert(this.CaretIndex, text);
            }

            // int.TryParse also accepts forms such as "+05" and fails on values beyond int range,
            // so those are refused. The pattern then requires a plain signed integer: "-12"
            // passes, "012" fails, and a lone sign passes as unfinished input.
            if (!int.TryParse(newText, out number) && newText != "-" && newText != "+") { return false; }
            if (!Regex.IsMatch(newText, @"^[\+-]?(0|[1-9][0-9]*)$") && !Regex.IsMatch(newText, @"^[\+-]?$")) { return false; }

            return true;
        }
        /// <summary>
        /// 判断输入后是否为小数
        /// </summary>
        protected bool SetIsDecimal(string text)
        {
            Double number = 0;
            int integer = 0;
            string newText = string.Empty;
            if (!string.IsNullOrEmpty(this.SelectedText))
            {
                var before = this.Text.Substring(0, this.SelectionStart);
                var after = this.Text.Substring(this.SelectionStart + this.SelectionLength);
                newText = before + text + after;
            }
            else
            {
                newText = this.Text.Insert(this.CaretIndex, text);
            }

            // Double.TryParse also accepts forms such as "1e5" or thousands separators, which the
            // patterns then refuse. The patterns allow "12", "12.", "-0.5" and a lone sign, but
            // not "012" or ".5".
            if (!Double.TryParse(newText, out number) && !int.TryParse(newText, out integer) && newText != "-" && newText != "+") { return false; }
            if (!Regex.IsMatch(newText, @"^[\+-]?(0|[1-9][0-9]*)\.\d*$") && !Regex.IsMatch(newText, @"^[\+-]?(0|[1-9][0-9]*)$") && !Regex.IsMatch(newText, @"^[\+-]?$")) { return false; }
            return true;
        }
        #region Dependency Property

        /// <summary>
        /// 值
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(string), typeof(LaserUnitTextBox), new PropertyMetadata(null, SourcePropertyChanged));
        /// <summary>
        /// 当前公英制
        /// </summary>
        private static readonly DependencyProperty CurUnitProperty = DependencyProperty.Register("CurUnit", typeof(string), typeof(LaserUnitTextBox), new PropertyMetadata(null, CurUnitPropertyChanged));
        /// <summary>
        /// 导出的公英制
        /// </summary>
        private static readonly DependencyProperty DefaultUnitProperty = DependencyProperty.Register("DefaultUnit", typeof(string), typeof(LaserUnitTextBox));
        /// <summary>
        /// 最小值
        /// </summary>
        private static readonly DependencyProperty MinProperty = DependencyProperty.Register("Min", typeof(double?), typeof(LaserUnitTextBox));
        /// <summary>
        /// 设置最大值
        /// </summary>
        private static readonly DependencyProperty MaxProperty = DependencyProperty.Register("Max", typeof(double?), typeof(LaserUnitTextBox));
        /// <summary>
        /// is integer
        /// </summary>
        public static readonly DependencyProperty IsIntegerProperty = DependencyProperty.Register("IsInteger", typeof(bool), typeof(LaserUnitTextBox));
        #endregion

        #region 属性
        /// <summary>
        /// 值
        /// </summary>
        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { this.SetValue(SourceProperty, value); }
        }
        /// <summary>
        /// 当前单位标识
        /// </summary>
        public string CurUnit
        {
            get
            {
                return (string)this.GetValue(CurUnitProperty);
            }
            set
            {
                this.SetValue(CurUnitProperty, value);
            }
        }
        /// <summary>
        /// 类型属性
        /// </summary>
        public string DefaultUnit
        {
            get
            {
                return (string)this.GetValue(DefaultUnitProperty);
            }
            set
            {
                this.SetValue(DefaultUnitProperty, value);
            }
        }
        /// <summary>
        /// 最小值
        /// </summary>
        public Double? Min
        {
            get
            {
                return (Double?)this.GetValue(MinProperty);
            }
            set
            {
                this.SetValue(MinProperty, value);
            }
        }

        /// <summary>
        /// 最大值
        /// </summary>
        public Double? Max
        {
            get
            {
                return (Double?)this.GetValue(MaxProperty);
            }
            set
            {
                this.SetValue(MaxProperty, value);
            }
        }
        /// <summary>
        /// 是否只允许整数
        /// </summary>
        public bool IsInteger
        {
            get
            {
                return (bool)this.GetValue(IsIntegerProperty);
            }
            set
            {
                this.SetValue(IsIntegerProperty, value);
            }
        }
        #endregion

        #region 属性改变事件

        /// <summary>
        /// 属性改变
        /// </summary>
        private static void CurUnitPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Design mode and controls not yet initialized are skipped; OnInitialized and Loaded
            // render the value later with the unit in place.
            if (DesignerProperties.GetIsInDesignMode(d))
            {
                return;
            }
            var unitTextBox = d as LaserUnitTextBox;

            if (!unitTextBox.IsInitialized)
            {
                return;
            }
            unitTextBox.ChangeUnit();
        }

        /// <summary>
        ///  值属性改变
        /// </summary>
        private static void SourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(d))
            {
                return;
            }
            var unitTextBox = d as LaserUnitTextBox;

            if (!unitTextBox.IsInitialized)
            {
                return;
            }
            unitTextBox.Refresh();
        }
        #endregion
        private bool isDisposed = false;
        public void Dispose()
        {
            Dispose(true /* disposing */ );
            GC.SuppressFinalize(this);
        }
        private void Dispose(bool disposing)
        {
            // Repeated calls return at once.
            if (isDisposed)
            {
                return;
            }
            isDisposed = true;
        }
    }
}
