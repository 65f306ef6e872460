/*
 * Header values that derived requests inherit: company name, legal name, user name and a DateTime,
 * which is DateTime.MinValue until set.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class InfoRevendaModel
    {
        public string NomeEmpresa { get; set; }

        public string RazaoSocial { get; set; }

        public string NomeUsuario { get; set; }

        public DateTime Data { get; set; }
    }
}
