/*
 * Describes one capture device by WaveIn number, product name and channel count.
 */
namespace OscilloScope.Model
{
    public class SoundDevice
    {
        public int Idx { get; set; }

        public string ProductName { get; set; }

        public int Channels { get; set; }
    }
}
