/*
 * Pairs two strings, Valor and Descricao, with no validation or defaults.
 */
using System;

namespace MelveLin.DTO.Models.CRM
{
    public class RadioButtonsParametrosCrmPlusModel
    {
        public String Valor { get; set; }
        public String Descricao { get; set; }
    }
}
