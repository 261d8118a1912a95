// Stand-in for macOS Cocoa's NSStoryboard (Xamarin.Mac), which exists only on a Mac: it reads
// Main.storyboard's XML, builds each scene's views, sets the controller's outlets and connects
// the controls' actions, as Cocoa does when it loads a storyboard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Foundation;

namespace AppKit
{
	public class NSStoryboard : NSObject
	{
		readonly XDocument document;

		internal NSStoryboard(string fileName)
		{
			document = XDocument.Load(fileName);
		}

		internal string InitialWindowTitle => Element("windowController", (string)document.Root.Attribute("initialViewController"))?.Element("window")?.Attribute("title")?.Value;

		XElement Element(string name, string id) => document.Descendants(name).FirstOrDefault(e => (string)e.Attribute("id") == id);

		internal NSApplicationDelegate CreateApplicationDelegate()
		{
			var application = document.Descendants("application").FirstOrDefault();
			string id = application?.Element("connections")?.Elements("outlet").FirstOrDefault(o => (string)o.Attribute("property") == "delegate")?.Attribute("destination")?.Value;
			var custom = document.Descendants("customObject").FirstOrDefault(e => (string)e.Attribute("id") == id);
			return custom == null ? null : (NSApplicationDelegate)Activator.CreateInstance(FindClass((string)custom.Attribute("customClass")));
		}

		internal NSViewController InstantiateInitialController()
		{
			var windowController = Element("windowController", (string)document.Root.Attribute("initialViewController"));
			string id = windowController.Descendants("segue").First(s => (string)s.Attribute("relationship") == "window.shadowedContentViewController").Attribute("destination").Value;
			return Instantiate(Element("viewController", id));
		}

		public NSObject InstantiateControllerWithIdentifier(string identifier)
		{
			var scene = document.Descendants("viewController").FirstOrDefault(e => (string)e.Attribute("storyboardIdentifier") == identifier);
			if (scene == null)
				throw new InvalidOperationException("Storyboard doesn't contain a controller with identifier '" + identifier + "'");
			return Instantiate(scene);
		}

		static Type FindClass(string name)
		{
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
				foreach (var type in assembly.GetTypes())
					if (type.GetCustomAttribute<RegisterAttribute>(false)?.Name == name)
						return type;
			throw new InvalidOperationException("No class registered as " + name);
		}

		NSViewController Instantiate(XElement scene)
		{
			var controller = (NSViewController)Activator.CreateInstance(FindClass((string)scene.Attribute("customClass")), IntPtr.Zero);
			controller.Storyboard = this;
			// A scene without a title attribute takes its class name as title here; in Cocoa the
			// controller's title stays null.
			controller.Title = (string)scene.Attribute("title") ?? (string)scene.Attribute("customClass");
			var views = new Dictionary<string, NSView>();
			controller.View = Build(scene.Element("view"), views, controller, (string)scene.Attribute("id"));
			foreach (var outlet in scene.Element("connections")?.Elements("outlet") ?? Enumerable.Empty<XElement>())
			{
				var property = controller.GetType().GetProperty((string)outlet.Attribute("property"), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (property != null && views.TryGetValue((string)outlet.Attribute("destination"), out var view))
					property.SetValue(controller, view);
			}
			controller.AwakeFromNib();
			return controller;
		}

		static double Number(XElement element, string name, double otherwise) =>
			element?.Attribute(name) is XAttribute a ? double.Parse(a.Value, CultureInfo.InvariantCulture) : otherwise;

		// Builds the view an element stands for, with the views inside it as subviews.
		NSView Build(XElement element, Dictionary<string, NSView> views, NSViewController controller, string controllerId)
		{
			var cell = element.Elements().FirstOrDefault(e => (string)e.Attribute("key") == "cell");
			NSView view;
			switch (element.Name.LocalName)
			{
				case "button":
					var button = new NSButton { Title = (string)cell?.Attribute("title") ?? "" };
					string type = (string)cell?.Attribute("type");
					button.SetButtonType(type == "check" ? NSButtonType.Switch : type == "radio" ? NSButtonType.Radio
						: cell?.Element("behavior")?.Attribute("changeContents")?.Value == "YES" ? NSButtonType.PushOnPushOff : NSButtonType.MomentaryPushIn);
					view = button;
					break;
				case "comboBox":
					var combo = new NSComboBox();
					foreach (var item in cell?.Element("objectValues")?.Elements("string") ?? Enumerable.Empty<XElement>())
						combo.Add(new NSString(item.Value));
					view = combo;
					break;
				case "textField":
					view = new NSTextField { StringValue = (string)cell?.Attribute("title") ?? "", Editable = (string)cell?.Attribute("editable") != "NO" };
					break;
				case "stepper":
					view = new NSStepper { DoubleValue = Number(cell, "doubleValue", 0) };
					break;
				case "slider":
					view = new NSSlider { DoubleValue = Number(cell, "doubleValue", 0) };
					break;
				case "colorWell":
					var color = element.Element("color");
					view = new NSColorWell { Color = NSColor.FromRgba(Number(color, "red", 1), Number(color, "green", 1), Number(color, "blue", 1), Number(color, "alpha", 1)) };
					break;
				case "imageView":
					view = new NSImageView();
					break;
				case "progressIndicator":
					view = new NSProgressIndicator { MinValue = Number(element, "minValue", 0), MaxValue = Number(element, "maxValue", 100) };
					break;
				case "tableView":
					var table = new NSTableView { AllowsMultipleSelection = (string)element.Attribute("multipleSelection") != "NO" };
					foreach (var column in element.Element("tableColumns")?.Elements("tableColumn") ?? Enumerable.Empty<XElement>())
						table.Columns.Add(new NSTableColumn { Identifier = (string)column.Attribute("identifier"), Title = (string)column.Element("tableHeaderCell")?.Attribute("title") ?? "" });
					view = table;
					break;
				case "textView":
					view = new NSTextView();
					break;
				case "tabView":
					var tabs = new NSTabView();
					foreach (var item in element.Element("tabViewItems")?.Elements("tabViewItem") ?? Enumerable.Empty<XElement>())
					{
						tabs.Labels.Add((string)item.Attribute("label") ?? "");
						if (item.Element("view") != null)
							tabs.AddSubview(Build(item.Element("view"), views, controller, controllerId));
					}
					view = tabs;
					break;
				case "scrollView":
					var scroll = new NSScrollView();
					var clip = element.Element("clipView");
					foreach (var inner in clip?.Elements().Where(IsView) ?? Enumerable.Empty<XElement>())
					{
						var document = Build(inner, views, controller, controllerId);
						scroll.AddSubview(document);
						scroll.DocumentView = document;
					}
					view = scroll;
					break;
				case "box":
					view = new NSBox { Title = (string)element.Attribute("title") };
					break;
				// Any element not listed becomes a plain NSView here, whatever class Cocoa would
				// build for it.
				default:
					view = new NSView();
					break;
			}
			view.WantsLayer = (string)element.Attribute("wantsLayer") == "YES";
			if (view.WantsLayer)
				view.Layer = new CoreAnimation.CALayer();
			string id = (string)element.Attribute("id");
			if (id != null)
				views[id] = view;

			var action = element.Element("connections")?.Element("action");
			if (action != null && view is NSControl control)
			{
				control.ActionSelector = (string)action.Attribute("selector");
				control.ActionTarget = controller;
			}

			var container = element.Name.LocalName == "box" ? element.Element("view") : element;
			foreach (var inner in container?.Element("subviews")?.Elements().Where(IsView) ?? Enumerable.Empty<XElement>())
				view.AddSubview(Build(inner, views, controller, controllerId));
			return view;
		}

		static bool IsView(XElement element) =>
			element.Name.LocalName != "connections" && element.Name.LocalName != "rect" && (string)element.Attribute("key") != "cell";
	}
}
