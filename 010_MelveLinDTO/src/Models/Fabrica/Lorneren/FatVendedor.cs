/*
 * Describes a salesperson of a company and dealership, inheriting Empresa and Revenda from
 * AuxEmpresaRevenda, with user and seller codes, flags, reception hours and an email.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class FatVendedor : AuxEmpresaRevenda
    {
        public string? Nome { get; set; }

        public long? Cpf { get; set; }

        public long Usuario { get; set; }

        public long CodigoVendedor { get; set; }

        /// <summary>
        /// Both flags are nullable chars, so each may be unset as well as hold a value.
        /// </summary>
        public char? Ativo { get; set; }
        public char? ApareceDigitalAppointment { get; set; }
        public int? HorarioRecepcao { get; set; }
        public int? HorarioRecepcaoSabado { get; set; }
        public string Email { get; set; }

    }
}
