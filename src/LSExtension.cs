/*
 * Supplies localized text to XAML as a one-way binding to its own Value property, whose getter
 * asks Localizer.LS for Key with DefaultValue as the fallback. ProvideValue builds that binding:
 * inside a style Setter it returns the Binding object itself, and elsewhere it resolves it into an
 * expression on the target. Raising PropertyChanged for Value makes every bound target read the
 * getter again, which is how shown text refreshes.
 */
using System;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Markup;

namespace Bravevia.Laser.CommonControls
{
    /// <summary>
    /// 本地化扩展（使用格式{local:LS }）
    /// </summary>
    [MarkupExtensionReturnType(typeof(BindingExpression))]
    public class LSExtension : MarkupExtension, INotifyPropertyChanged
    {
        /// <summary>
        /// 值
        /// </summary>
        private object _value;

        /// <summary>
        /// 构造函数
        /// </summary>
        public LSExtension() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strkey"></param>
        /// <param name="defaultValue"></param>
        public LSExtension(string strkey, string defaultValue)
        {
            this.Key = strkey;
            this.DefaultValue = defaultValue;
        }
        /// <summary>
        /// 获取或设置本地化资源的键
        /// 若根据此键找不到字段值，则返回结果与此参数值相等
        /// </summary>
        public string Key
        {
            get;
            set;
        }

        /// <summary>
        /// Passed to Localizer.LS as the fallback text for Key.
        /// </summary>
        public string DefaultValue
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置用于绑定到界面控件属性的值
        /// </summary>
        public object Value
        {
            get { return Localizer.LS(Key, DefaultValue); }
            set
            {
                _value = value;
                // Any assignment, whatever its value, tells bound targets to re-read the getter,
                // so the text is looked up again.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
            }
        }

        // Summary:
        //     Occurs when a property value changes.
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 执行
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            IProvideValueTarget ipvt =
              serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            if (ipvt == null)
                return null;

            // A Setter is applied later by its style, so it needs the Binding object rather than
            // an expression already bound to a target.
            if (ipvt.TargetObject is System.Windows.Setter)
                return new Binding(@"Value") { Source = this, Mode = BindingMode.OneWay };

            Binding bd = new Binding(@"Value") { Source = this, Mode = BindingMode.OneWay };
            return bd.ProvideValue(serviceProvider);
        }
    }
}
