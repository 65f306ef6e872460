/*
 * Identifies a dealership by its Empresa and Revenda codes plus a NomeFantasia display name.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    public class EmpresaRevendaResult
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public string NomeFantasia { get; set; }
    }
}
