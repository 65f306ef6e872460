/*
 * Names the two NPS survey file formats; each Description holds the extension text.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Enums
{
    public enum ScaPesquisaNpsExtensao
    {
        [Description("xlsx")]
        Xlsx = 0,
        [Description("csv")]
        Csv = 1
    }
}
