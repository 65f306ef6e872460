/*
 * Wraps one integer field, Empresa, with a public getter and setter.
 */
using MelveLin.DTO.Models;

namespace MelveLin.DTO.Models.CRM
{
    public class CacOrigemTrafegoDadosAdicionaisModel
    {
        public int Empresa { get; set; }
    }
}
