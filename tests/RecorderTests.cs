/*
 * Checks that an image recorder capturing the screen writes one file per recorded frame in PNG,
 * JPEG and EXR, each named by frame and resolution, with pixels that match the screen the host was
 * given. Each format gets its own session and subfolder under a unique temp directory. The PNG and
 * JPEG files are decoded with StbImageSharp and the EXR files with a small reader of its own, and
 * every pixel is compared by luma within a tolerance set for each format. A last session with two
 * screen inputs must fail on its first frame.
 */
using System;
using System.IO;
using System.Linq;
using StbImageSharp;
using UnityEngine;
using UnityEngine.Recorder;
using UnityEngine.Recorder.Input;
using Xunit;

[Collection("Engine")]
public class RecorderTests : EngineTest
{
    // Screen pixels as Unity orders them, bottom row first.
    static readonly Color[] Pixels =
    {
        Color.red, Color.green, Color.blue, Color.white,
        Color.black, new Color(1f, 1f, 0f), Color.cyan, Color.magenta
    };

    // A different screen image for each frame: the pixels shifted by the frame's number.
    static Color[] ScreenImage(int frame)
    {
        // Rotates the colours left by the frame number, so frame 1 starts with green and ends with
        // red. All eight colours are distinct, so every pixel differs between the three frames.
        return Pixels.Skip(frame).Concat(Pixels.Take(frame)).ToArray();
    }

    [Fact]
    public void ImageRecorderWritesEachFrameOfTheScreenInTheChosenFormat()
    {
        Host.SetScreen(4, 2);
        string dir = Path.Combine(Path.GetTempPath(), "recorder-" + Guid.NewGuid().ToString("N"));
        try
        {
            // JPEG is lossy, so its tolerance is far wider than the PNG and EXR ones.
            foreach (var (format, ext, tolerance) in new[] { (PNGRecordeOutputFormat.PNG, "png", 0.002f), (PNGRecordeOutputFormat.JPEG, "jpg", 0.15f), (PNGRecordeOutputFormat.EXR, "exr", 0.002f) })
            {
                RecordingSession session = Session(format, Path.Combine(dir, ext), 1);
                Assert.True(session.BeginRecording());
                for (int i = 0; i < 3; i++)
                {
                    Host.SetScreenPixels(4, 2, ScreenImage(i));
                    Host.Frame();
                    session.RecordFrame();
                }
                // Sorting by name puts the files in frame order because the frame number is
                // zero-padded.
                string[] files = Directory.GetFiles(Path.Combine(dir, ext)).OrderBy(f => f).ToArray();
                Assert.Equal(new[] { "shot_0000_4x2." + ext, "shot_0001_4x2." + ext, "shot_0002_4x2." + ext }, files.Select(Path.GetFileName));
                for (int f = 0; f < files.Length; f++)
                {
                    string file = files[f];
                    float[] rgb = ext == "exr" ? ReadExr(File.ReadAllBytes(file)) : Decode(File.ReadAllBytes(file));
                    // Files run from the top row down. The colours' lumas differ, so JPEG is checked by luma.
                    for (int i = 0; i < 8; i++)
                    {
                        // Maps file pixel i to Unity's index: i = 0, the top-left pixel, reads
                        // index 4, and i = 5 reads index 1.
                        Color want = ScreenImage(f)[(1 - i / 4) * 4 + i % 4];
                        Assert.True(Math.Abs(Luma(rgb[i * 3], rgb[i * 3 + 1], rgb[i * 3 + 2]) - Luma(want.r, want.g, want.b)) <= tolerance, file + " pixel " + i);
                    }
                }
            }

            RecordingSession two = Session(PNGRecordeOutputFormat.PNG, Path.Combine(dir, "two"), 2);
            Assert.True(two.BeginRecording());
            // BeginRecording still succeeds with two inputs; the failure only comes from
            // RecordFrame.
            Assert.Equal("Unsupported number of sources", Assert.Throws<Exception>(() => two.RecordFrame()).Message);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    static RecordingSession Session(PNGRecordeOutputFormat format, string folder, int inputs)
    {
        ImageRecorderSettings settings = new ImageRecorderSettings { m_OutputFormat = format };
        settings.m_DestinationPath.path = folder;
        settings.m_BaseFileName.pattern = "shot_<Frame>_<Resolution>.<Extension>";
        for (int i = 0; i < inputs; i++)
            settings.inputsSettings.Add(new ScreenCaptureInputSettings());
        return new RecordingSession(new ImageRecorder { settings = settings });
    }

    static float Luma(float r, float g, float b)
    {
        return 0.299f * r + 0.587f * g + 0.114f * b;
    }

    static float[] Decode(byte[] bytes)
    {
        // Asking for three components gives tightly packed RGB like ReadExr's output; each byte is
        // then scaled to 0..1.
        ImageResult image = ImageResult.FromMemory(bytes, ColorComponents.RedGreenBlue);
        Assert.Equal((4, 2), (image.Width, image.Height));
        return image.Data.Select(b => b / 255f).ToArray();
    }

    // An uncompressed scanline OpenEXR file of half floats: header attributes, line offsets, then per line
    // (y, size, channels A B G R one after another).
    static float[] ReadExr(byte[] bytes)
    {
        BinaryReader r = new BinaryReader(new MemoryStream(bytes));
        // Checks OpenEXR's magic number, then skips the version int.
        Assert.Equal(20000630, r.ReadInt32());
        r.ReadInt32();
        // Each attribute is a NUL-terminated name, a type name, an int size and that many bytes;
        // an empty name ends the header.
        for (string name = Name(r); name != ""; name = Name(r))
        {
            string type = Name(r);
            byte[] value = r.ReadBytes(r.ReadInt32());
            if (name == "compression")
                Assert.Equal(0, value[0]);
            if (name == "channels")
                Assert.Equal("A B G R", string.Join(" ", Enumerable.Range(0, 4).Select(c => (char)value[c * 18] + (BitConverter.ToInt32(value, c * 18 + 2) == 1 ? "" : "?"))));
            if (name == "dataWindow")
                Assert.Equal(new[] { 0, 0, 3, 1 }, Enumerable.Range(0, 4).Select(c => BitConverter.ToInt32(value, c * 4)));
        }
        float[] rgb = new float[24];
        for (int y = 0; y < 2; y++)
        {
            // The offset table starts where the header ended, with one 8-byte offset per line.
            int line = (int)BitConverter.ToInt64(bytes, (int)r.BaseStream.Position + y * 8);
            // Each line chunk begins with its y and its data size, which is why the reads below
            // skip 8 bytes.
            Assert.Equal(y, BitConverter.ToInt32(bytes, line));
            for (int x = 0; x < 4; x++)
                for (int c = 0; c < 3; c++)
                    rgb[(y * 4 + x) * 3 + c] = (float)BitConverter.ToHalf(bytes, line + 8 + ((3 - c) * 4 + x) * 2);
        }
        return rgb;
    }

    static string Name(BinaryReader r)
    {
        string s = "";
        for (char c = (char)r.ReadByte(); c != '\0'; c = (char)r.ReadByte())
            s += c;
        return s;
    }
}
