// Small working replacement of the Unity Recorder framework (UnityEngine.Recorder, UnityEngine.Recorder.Input), written
// from the calls of src/UnityEngine/Recorder/Input/ImageRecorder.cs: a session drives a recorder frame by frame, the
// recorder's inputs are made from its settings' input settings, and a screen capture input reads the screen.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Recorder.Input;

namespace UnityEngine.Recorder
{
    // Names a recorder's settings type, category and display name for the recorder window.
    [AttributeUsage(AttributeTargets.Class)]
    public class RecorderAttribute : Attribute
    {
        public RecorderAttribute(Type settings, string category, string displayName)
        {
        }
    }

    public enum PNGRecordeOutputFormat
    {
        PNG,
        JPEG,
        EXR
    }

    // The output folder; a relative path is taken from the current directory.
    public class OutputPath
    {
        public string path = "Recordings";

        public string GetFullPath()
        {
            return Path.GetFullPath(path);
        }

        public void CreateDirectory()
        {
            Directory.CreateDirectory(GetFullPath());
        }
    }

    // File names from a pattern in which "<Frame>" is the frame number in four digits (0000, 0001, ...),
    // "<Resolution>" is width x height (e.g. 1280x720) and "<Extension>" is the file type's extension (png, jpg, exr).
    public class FileNameGenerator
    {
        public string pattern = "image_<Frame>.<Extension>";

        public string BuildFileName(RecordingSession session, int frameNumber, int width, int height, string ext)
        {
            return pattern.Replace("<Frame>", frameNumber.ToString("0000")).Replace("<Resolution>", width + "x" + height)
                .Replace("<Extension>", ext);
        }
    }

    public class RecorderSettings
    {
        public OutputPath m_DestinationPath = new OutputPath();
        public FileNameGenerator m_BaseFileName = new FileNameGenerator();
        // One input is made from each of these when the recording begins.
        public List<ImageInputSettings> inputsSettings = new List<ImageInputSettings>();
    }

    public class ImageRecorderSettings : RecorderSettings
    {
        public PNGRecordeOutputFormat m_OutputFormat = PNGRecordeOutputFormat.PNG;
    }

    public class RecorderInput
    {
        // Called by the session before the recorder records a frame.
        public virtual void NewFrameReady(RecordingSession session)
        {
        }
    }

    public class BaseRenderTextureInput : RecorderInput
    {
        public RenderTexture outputRT;
    }

    public abstract class Recorder
    {
        protected List<RecorderInput> m_Inputs = new List<RecorderInput>();

        public int recordedFramesCount { get; internal set; }
        public abstract RecorderSettings settings { get; set; }

        // Makes the inputs from the settings; false (and nothing made) when an input's settings are not valid.
        public virtual bool BeginRecording(RecordingSession session)
        {
            List<string> errors = new List<string>();
            m_Inputs.Clear();
            recordedFramesCount = 0;
            foreach (ImageInputSettings input in settings.inputsSettings)
            {
                if (!input.ValidityCheck(errors))
                {
                    Debug.LogError("Recorder input settings are not valid: " + string.Join("; ", errors));
                    m_Inputs.Clear();
                    return false;
                }
                m_Inputs.Add((RecorderInput)Activator.CreateInstance(input.inputType));
            }
            return true;
        }

        public abstract void RecordFrame(RecordingSession session);

        internal List<RecorderInput> inputs { get { return m_Inputs; } }
    }

    public abstract class GenericRecorder<TSettings> : Recorder where TSettings : RecorderSettings
    {
        protected TSettings m_Settings;

        public override RecorderSettings settings
        {
            get { return m_Settings; }
            set { m_Settings = (TSettings)value; }
        }
    }

    // Drives one recorder: BeginRecording once, then RecordFrame once per frame (after the frame is drawn).
    public class RecordingSession
    {
        readonly Recorder recorder;

        public RecordingSession(Recorder recorder)
        {
            this.recorder = recorder;
        }

        public bool BeginRecording()
        {
            return recorder.BeginRecording(this);
        }

        public void RecordFrame()
        {
            foreach (RecorderInput input in recorder.inputs)
                input.NewFrameReady(this);
            recorder.RecordFrame(this);
            recorder.recordedFramesCount++;
        }
    }

    public static class UnityHelpers
    {
        public static void Destroy(Object obj, bool allowDestroyingAssets)
        {
            Object.Destroy(obj);
        }
    }
}

namespace UnityEngine.Recorder.Input
{
    public abstract class ImageInputSettings
    {
        // The RecorderInput type made from these settings.
        public abstract Type inputType { get; }
        public abstract bool ValidityCheck(List<string> errors);
    }

    // The screen as a texture, read again for each frame (the same texture is kept while the screen size stays).
    public class ScreenCaptureInput : RecorderInput
    {
        public Texture2D image { get; private set; }

        public override void NewFrameReady(RecordingSession session)
        {
            if (image == null || image.width != Screen.width || image.height != Screen.height)
                image = new Texture2D(Screen.width, Screen.height, TextureFormat.RGBA32, false);
            RenderTexture current = RenderTexture.active;
            RenderTexture.active = null;
            image.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
            image.Apply();
            RenderTexture.active = current;
        }
    }
}
