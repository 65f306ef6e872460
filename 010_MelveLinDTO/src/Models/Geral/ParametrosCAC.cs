/*
 * Holds three string settings, each null unless set. It has no logic.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class ParametrosCAC
    {
        public string RSEFormaTel { get; set; }

        public string RSEFormaWeb { get; set; }

        public string RSEFormaPre { get; set; }
    }
}
