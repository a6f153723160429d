/*
 * Text box that accepts only integer or decimal text, judging each keystroke and paste by the text
 * it would produce. In decimal mode NumberOfVaildDecimal caps the digits after the point, and one
 * more digit is allowed when IsConvertibleToImperial is set and UnitService.UnitSystem is 1. On
 * focus loss the text is rewritten in a normal form: a canonical integer, or a fixed number of
 * decimals.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace Bravevia.Laser.CommonControls
{
    public class NumericTextBox : TextBox
    {
        public NumericTextBox()
        {
            this.SetValue(System.Windows.Input.InputMethod.IsInputMethodEnabledProperty, false);
            DataObject.AddPastingHandler(this, NumberTextBox_Pasting);
            this.PreviewTextInput += NumberTextBox_PreviewTextInput;
        }

        /// <summary>
        /// 是否只允许整数
        /// </summary>
        public static readonly DependencyProperty IsIntegerProperty = DependencyProperty.Register("IsInteger", typeof(bool), typeof(NumericTextBox));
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


        /// <summary>
        /// 小数点后有效位数 默认为0，输入整数
        /// </summary>
        public static readonly System.Windows.DependencyProperty NumberOfVaildDecimalProperty = System.Windows.DependencyProperty.Register("NumberOfVaildDecimal", typeof(int), typeof(NumericTextBox),
            new System.Windows.UIPropertyMetadata(0));
        public int NumberOfVaildDecimal
        {
            get
            {
                return (int)this.GetValue(NumberOfVaildDecimalProperty);
            }
            set
            {
                this.SetValue(NumberOfVaildDecimalProperty, value);
            }
        }
        /// <summary>
        /// 当前公英制
        /// </summary>
        public bool IsConvertibleToImperial
        {
            get;
            set;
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
                var before = this.Text.Substring(0, this.SelectionStart);
                var after = this.Text.Substring(this.SelectionStart + this.SelectionLength);
                newText = before + text + after;
            }
            else
            {
                newText = this.Text.Insert(this.CaretIndex, text);
            }

            // int.TryParse also accepts forms such as "+05" and fails beyond int range. The
            // pattern then requires a plain signed integer: "-12" passes, "007" fails, and a lone
            // sign passes as unfinished input.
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

            // The numeric parse screens out text that is not a number while letting a lone sign
            // through; the patterns below then fix the allowed shape.
            if (!Double.TryParse(newText, out number) && !int.TryParse(newText, out integer) && newText != "-" && newText != "+") { return false; }
            string decimalDigits = string.Empty;
            // Example: NumberOfVaildDecimal 2 builds \.\d{0,2}$, so "3.14" passes and "3.141"
            // fails; with imperial conversion active the quantifier becomes {0,3}. Zero or less
            // gives \d*, with no limit.
            if (NumberOfVaildDecimal > 0)
            {
                if (IsConvertibleToImperial && UnitService.UnitSystem == 1)
                {
                    decimalDigits = "{0," + (NumberOfVaildDecimal + 1) + "}";
                }
                else
                {
                    decimalDigits = "{0," + NumberOfVaildDecimal + "}";
                }
            }
            else
            {
                decimalDigits = "*";
            }
            var decimalPattern = @"^[\+-]?(0|[1-9][0-9]*)\.\d" + decimalDigits + "$";
            // Besides the decimal pattern, plain integers and a lone sign are also accepted; "012"
            // and ".5" match none of the three patterns.
            if (!Regex.IsMatch(newText, decimalPattern) && !Regex.IsMatch(newText, @"^[\+-]?(0|[1-9][0-9]*)$") && !Regex.IsMatch(newText, @"^[\+-]?$")) { return false; }
            return true;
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

        protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            // Space is swallowed so it never enters the text.
            if (e.Key == System.Windows.Input.Key.Space)
            {
                e.Handled = true;
                return;
            }
        }

        protected override void OnLostFocus(System.Windows.RoutedEventArgs e)
        {
            Double number = 0;
            int numberInteger = 0;
            if (this.IsInteger)
            {
                // Text that parses as an int but is not in canonical form, such as "+05" set from
                // code or a binding, is rewritten as "5"; text that does not parse stays as it is.
                if(!Regex.IsMatch(this.Text,@"^[\+-]?(0|[1-9][0-9]*)$")&&int.TryParse(this.Text, out numberInteger))
                {
                    this.Text = numberInteger.ToString();
                }
                    // Integer mode ends here, so the decimal formatting below never applies to it.
                    base.OnLostFocus(e);
                    e.Handled = true;
                    return;
                
            }
            
            // Unparsable text, such as a lone "-", is left untouched.
            if (Double.TryParse(this.Text, out number))
            {
                // With 2 decimals "3.1" becomes "3.10", and with imperial conversion in unit
                // system 1 it becomes "3.100". With 0 decimals the number is reprinted in its
                // shortest form, so "5." becomes "5".
                if (this.NumberOfVaildDecimal != 0)
                {
                    if (IsConvertibleToImperial&& UnitService.UnitSystem == 1)
                    {
                        this.Text = number.ToString("F" + (this.NumberOfVaildDecimal + 1));
                    }
                    else
                    {
                        this.Text = number.ToString("F" + this.NumberOfVaildDecimal);
                    }
                }
                else
                {
                    this.Text = number.ToString();
                }
            }

            base.OnLostFocus(e);
            
            e.Handled = true;
        }

        /// <summary>
        /// 粘贴事件
        /// </summary>
        public void NumberTextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {

            // The pasted string is checked as though typed at the caret or over the selection, and
            // a failed check cancels the paste.
            string textData = (string)e.DataObject.GetData(typeof(string));
            if (!this.IsInteger)
            {
                if(! SetIsDecimal(textData))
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
    }
}
