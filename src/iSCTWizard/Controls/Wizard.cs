using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace iSCTWizard.Controls
{
    /// <summary>
    /// Shows its items, the pages, one at a time, with Back, Next, Finish, Cancel and Help buttons.
    /// Its look is the default style in Themes/Generic.xaml.
    /// </summary>
    public class Wizard : ItemsControl
    {
        public static readonly RoutedEvent FinishEvent = EventManager.RegisterRoutedEvent("Finish", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Wizard));
        public static readonly RoutedEvent CancelEvent = EventManager.RegisterRoutedEvent("Cancel", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Wizard));
        public static readonly RoutedEvent HelpEvent = EventManager.RegisterRoutedEvent("Help", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Wizard));

        /// <summary>
        /// Index of the page shown, among the pages that remain in Items.
        /// </summary>
        int m_PageIndex;
        ContentPresenter m_Page;
        Button m_Back;
        Button m_Next;
        Button m_Finish;

        static Wizard()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Wizard), new FrameworkPropertyMetadata(typeof(Wizard)));
        }

        public event RoutedEventHandler Finish
        {
            add { AddHandler(FinishEvent, value); }
            remove { RemoveHandler(FinishEvent, value); }
        }

        public event RoutedEventHandler Cancel
        {
            add { AddHandler(CancelEvent, value); }
            remove { RemoveHandler(CancelEvent, value); }
        }

        public event RoutedEventHandler Help
        {
            add { AddHandler(HelpEvent, value); }
            remove { RemoveHandler(HelpEvent, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            m_Page = (ContentPresenter)GetTemplateChild("PART_Page");
            m_Back = (Button)GetTemplateChild("PART_Back");
            m_Next = (Button)GetTemplateChild("PART_Next");
            m_Finish = (Button)GetTemplateChild("PART_Finish");
            m_Back.Click += delegate { ShowPage(m_PageIndex - 1); };
            m_Next.Click += delegate { ShowPage(m_PageIndex + 1); };
            m_Finish.Click += delegate { RaiseEvent(new RoutedEventArgs(FinishEvent, this)); };
            ((Button)GetTemplateChild("PART_Cancel")).Click += delegate { RaiseEvent(new RoutedEventArgs(CancelEvent, this)); };
            ((Button)GetTemplateChild("PART_Help")).Click += delegate { RaiseEvent(new RoutedEventArgs(HelpEvent, this)); };
            ShowPage(m_PageIndex);
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            ShowPage(m_PageIndex);
        }

        /// <summary>
        /// Shows the page at the index, kept within the pages; Finish is for the last page.
        /// </summary>
        void ShowPage(int index)
        {
            m_PageIndex = Math.Max(0, Math.Min(index, Items.Count - 1));
            if (null == m_Page)
                return;
            m_Page.Content = Items[m_PageIndex];
            m_Back.IsEnabled = m_PageIndex > 0;
            m_Next.IsEnabled = m_PageIndex < Items.Count - 1;
            m_Finish.IsEnabled = m_PageIndex == Items.Count - 1;
        }
    }

    /// <summary>
    /// One page of a Wizard.
    /// </summary>
    public class WizardPage : ContentControl
    {
    }
}
