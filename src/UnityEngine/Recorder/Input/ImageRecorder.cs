using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Recorder.Input;

namespace UnityEngine.Recorder.Input
{
    /// <summary>
    /// Screen-capture settings that accept every configuration; ValidityCheck adds nothing to
    /// errors.
    /// </summary>
    public class ScreenCaptureInputSettings : ImageInputSettings
    {
        public override Type inputType { get { return typeof(ScreenCaptureInput); } }

        public override bool ValidityCheck(List<string> errors)
        {
            return true;
        }
    }
}

namespace UnityEngine.Recorder
{
    [RecorderAttribute(typeof(ImageRecorderSettings), "Video", "Unity/Image sequence")]
    public class ImageRecorder : GenericRecorder<ImageRecorderSettings>
    {
        // This method gets in called when the recording starts.
        public override bool BeginRecording(RecordingSession session)
        {
            // Stop before touching the file system if the base recorder fails to start.
            if (!base.BeginRecording(session))
                return false;

            // create output directory if it doesn't exists
            m_Settings.m_DestinationPath.CreateDirectory();
            return true;
        }

        // This method gets in called each frame for each recorder that is added to the system.
        public override void RecordFrame(RecordingSession session)
        {
            // Exactly one input source is supported; any other count throws on every frame.
            if (m_Inputs.Count != 1)
                throw new Exception("Unsupported number of sources");

            Texture2D tex = null;
            if (m_Inputs[0] is ScreenCaptureInput)
            {
                // Grab the texture that contains the output of the source.
                tex = ((ScreenCaptureInput)m_Inputs[0]).image;

                // If EXR is selected, convert the texture to 16 bits.
                if (m_Settings.m_OutputFormat == PNGRecordeOutputFormat.EXR)
                {
                    // EXR encoding needs a half-float texture, so the captured pixels are copied
                    // into a new RGBAHalf texture of the same size.
                    Texture2D exrTex = new Texture2D(tex.width, tex.height, TextureFormat.RGBAHalf, false);
                    exrTex.SetPixels(tex.GetPixels());
                    tex = exrTex;
                }
                else if (m_Settings.m_OutputFormat == PNGRecordeOutputFormat.PNG)
                {
                    // PNG output is copied into an RGB24 texture, which drops alpha; JPEG keeps
                    // the input's cached capture texture unchanged.
                    Texture2D pngTex = new Texture2D(tex.width, tex.height, TextureFormat.RGB24, false);
                    pngTex.SetPixels(tex.GetPixels());
                    tex = pngTex;
                }
            }
            else
            {
                var rtInput = (BaseRenderTextureInput)m_Inputs[0];
                var w = rtInput.outputRT.width;
                var h = rtInput.outputRT.height;
                tex = new Texture2D(w, h, m_Settings.m_OutputFormat == PNGRecordeOutputFormat.EXR ? TextureFormat.RGBAHalf : TextureFormat.RGBA32, false);

                // ReadPixels reads from the active render texture, so the current one is saved
                // here and restored after the read.
                var currentRT = RenderTexture.active;
                RenderTexture.active = rtInput.outputRT;

                tex.ReadPixels(new Rect(0, 0, w, h), 0, 0, false);
                tex.Apply();

                RenderTexture.active = currentRT;
            }

            // compute the bytes to write to file based on the outputformat
            byte[] bytes;
            string extension;
            switch (m_Settings.m_OutputFormat)
            {
                case PNGRecordeOutputFormat.PNG:
                    bytes = tex.EncodeToPNG();
                    extension = "png";
                    break;
                case PNGRecordeOutputFormat.JPEG:
                    bytes = tex.EncodeToJPG();
                    extension = "jpg";
                    break;
                case PNGRecordeOutputFormat.EXR:
                    bytes = tex.EncodeToEXR();
                    extension = "exr";
                    break;
                // Only PNG, JPEG and EXR are handled; a new format needs its own case here.
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // note: we destroy the texture only in cases when it was not previously cached
            // by the screen capture input.
            if (m_Inputs[0] is BaseRenderTextureInput || m_Settings.m_OutputFormat != PNGRecordeOutputFormat.JPEG)
                UnityHelpers.Destroy(tex, false);

            // Write the pixel content to file
            var filename = m_Settings.m_BaseFileName.BuildFileName(session, recordedFramesCount, tex.width, tex.height, extension);
            // Frames land in the directory created in BeginRecording, named from the session,
            // frame count, size and extension.
            var fullFilePath = Path.Combine(m_Settings.m_DestinationPath.GetFullPath(), filename);
            System.IO.File.WriteAllBytes(fullFilePath, bytes);
        }
    }
}
