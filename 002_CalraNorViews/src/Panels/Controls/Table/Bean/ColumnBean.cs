/*
 * Describes one list column for the info grid: its name, its ColumnType, and an optional routed
 * click handler, which stays null when the two-argument constructor is used.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CalraNor.Views.Panels.Controls.Table.Bean
{
    public class ColumnBean
    {
        public string Name { get; set; }
        public ColumnType Type { get; set; }
        public RoutedEventHandler Handler { get; set; }

        public ColumnBean(string name, ColumnType type)
        {
            this.Name = name;
            this.Type = type;
        }

        public ColumnBean(string name, ColumnType type, RoutedEventHandler handler)
        {
            this.Name = name;
            this.Type = type;
            this.Handler = handler;
        }
    }
}
