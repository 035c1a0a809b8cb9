/*
 * Wraps a MediaElement added to a Canvas so a sound can be played from the start, stopped, or
 * looped in the background. Play does nothing until the element has raised Loaded or
 * DownloadProgressChanged. Looping uses a timeline marker set at the loop time, which seeks back
 * to 0.
 */
using System;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using System.Windows.Resources;

namespace Helper
{
	public class Sound
	{
		Canvas _parentcanvase;
		MediaElement _me = new MediaElement();
		string _source;
		/// <summary>
		/// -1 means no loop; any other value is a marker time in milliseconds.
		/// </summary>
		int _looptime=-1;
		bool _loaded = false;
		public bool IsPlaying = false;

		public MediaElement GetMediaElement()
		{
			return this._me;
		}
		public Sound(string source, Canvas parentcanvase)
		{
			Uri url = new Uri(source, UriKind.Relative);
			_me.Source = url;
			_me.AutoPlay = false;

			_me.Loaded += new RoutedEventHandler(_me_Loaded);
			_me.DownloadProgressChanged += new RoutedEventHandler(_me_Loaded);
			_me.MediaEnded += new RoutedEventHandler(_me_MediaEnded);
			_me.MediaOpened += new RoutedEventHandler(_me_MediaOpened);

			_parentcanvase = parentcanvase;
			_source = source;
			parentcanvase.Children.Add(_me);
		}

		void _me_MediaOpened(object sender, RoutedEventArgs e)
		{
			// The marker is only added here, so a loop time set by PlayInBackGround after the
			// media has opened adds no marker.
			if (_looptime == -1) return;
			// Set up a marker: this will create an event that will fire when
			// we've reached the end of the media and will cause it to start
			// playing again.
			TimelineMarker marker = new TimelineMarker();
			marker.Time = TimeSpan.FromMilliseconds(_looptime);
			marker.Text = "foo";
			marker.Type = "yada";
			_me.Markers.Add(marker);
			_me.MarkerReached += new TimelineMarkerRoutedEventHandler(_me_MarkerReached);
		}

		void _me_MarkerReached(object sender, TimelineMarkerRoutedEventArgs e)
		{
			_me.Position = TimeSpan.FromMilliseconds(0);
		}

		void _me_MediaEnded(object sender, RoutedEventArgs e)
		{
			// if not set to repeat, do this
			IsPlaying = false;
		}

		void _me_Loaded(object sender, RoutedEventArgs e)
		{
			_loaded = true;
		}

		public void Play()
		{
			if (!_loaded) return;
			IsPlaying = true;
			// Stopping and seeking to 0 first makes each call restart the sound from its
			// beginning.
			_me.Stop();
			_me.Position = TimeSpan.FromMilliseconds(0);
			_me.Play();
		}

		public void PlayInBackGround(int looptime)
		{
			_looptime = looptime;
			Play();
		}

		public void Stop()
		{
			IsPlaying = false;
			_me.Stop();
		}
	}
}
