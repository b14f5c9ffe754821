// Stand-in for the Unity engine's audio (AudioClip, AudioSource, Microphone, FFTWindow): only the
// members the game's scripts call. Sources play on the unscaled clock and print "audio: CLIPNAME";
// the microphone records a WAV file that the host names (read with NAudio), silence without one;
// the spectrum is a real FFT (FftSharp).
using System;
using System.Collections.Generic;
using System.Numerics;
using NAudio.Wave;

namespace UnityEngine
{
	public enum FFTWindow { Hanning }

	public class AudioClip : Object
	{
		internal float[] data;
		internal Action refresh;
		public int samples { get; private set; }
		public int frequency { get; private set; }
		public float length => samples / (float)frequency;

		public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency, data = new float[lengthSamples] };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool mute;
		public bool loop;
		public float minDistance;

		bool playing;
		float startedAt;
		int startSample;

		float Played => Host.time - startedAt + startSample / (float)clip.frequency;

		public bool isPlaying => playing && clip != null && (loop || Played < clip.length);

		public int timeSamples {
			get => playing && clip != null ? (int)((long)(Played * clip.frequency) % clip.samples) : startSample;
			set { startSample = value; startedAt = Host.time; }
		}

		public void Play ()
		{
			playing = true;
			startedAt = Host.time;
			if (!mute && clip != null) Console.WriteLine ("audio: " + clip.name);
		}

		public void Stop ()
		{
			playing = false;
			startSample = 0;
		}

		// |FFT| of the Hanning-windowed last 2N samples before the play position, divided by 2N.
		public void GetSpectrumData (float[] samples, int channel, FFTWindow window)
		{
			Array.Clear (samples);
			if (!isPlaying) return;
			clip.refresh?.Invoke ();
			int n = samples.Length * 2, position = timeSamples;
			double[] buffer = new double[n];
			for (int i = 0; i < n; i++) {
				int index = ((position - n + i) % clip.samples + clip.samples) % clip.samples;
				buffer[i] = clip.data[index];
			}
			new FftSharp.Windows.Hanning ().ApplyInPlace (buffer);
			Complex[] spectrum = FftSharp.FFT.Forward (buffer);
			for (int k = 0; k < samples.Length; k++) samples[k] = (float)(spectrum[k].Magnitude / n);
		}
	}

	public static class Microphone
	{
		static float[] wav;
		static int wavRate;
		static float wavFrom;
		static AudioClip recording;
		static float recordingFrom;
		static long written;

		// Host side: the microphone hears this WAV file from now on (null: silence).
		public static void UseFile (string path)
		{
			wav = null;
			wavFrom = Host.time;
			if (path == null) return;
			using (WaveFileReader reader = new WaveFileReader (path)) {
				ISampleProvider provider = reader.ToSampleProvider ();
				int channels = provider.WaveFormat.Channels;
				wavRate = provider.WaveFormat.SampleRate;
				List<float> mono = new List<float> ();
				float[] buffer = new float[4096 * channels];
				for (int read; (read = provider.Read (buffer.AsSpan ())) > 0;)
					for (int i = 0; i < read; i += channels) mono.Add (buffer[i]);
				wav = mono.ToArray ();
			}
		}

		// A looping clip that fills with time from the file.
		public static AudioClip Start (string deviceName, bool loop, int lengthSec, int frequency)
		{
			recording = AudioClip.Create ("Microphone", lengthSec * frequency, 1, frequency, false);
			recording.refresh = Fill;
			recordingFrom = Host.time;
			written = 0;
			return recording;
		}

		static void Fill ()
		{
			if (recording == null) return;
			for (long upTo = (long)((Host.time - recordingFrom) * recording.frequency); written < upTo; written++) {
				long i = (long)((recordingFrom + written / (float)recording.frequency - wavFrom) * wavRate);
				recording.data[written % recording.samples] = wav != null && i >= 0 && i < wav.Length ? wav[i] : 0;
			}
		}

		public static int GetPosition (string deviceName)
		{
			Fill ();
			return recording == null ? 0 : (int)(written % recording.samples);
		}

		public static void End (string deviceName)
		{
			if (recording != null) recording.refresh = null;
			recording = null;
		}
	}
}
