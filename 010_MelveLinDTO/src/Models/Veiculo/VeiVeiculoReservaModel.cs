/*
 * One reservation row whose [Column] names are table-qualified. Most come from VEI_VEICULO, while
 * NomeClienteReserva comes from FAT_CLIENTE.NOME and NomeVendedorReserva from FAT_VENDEDOR.NOME,
 * so an instance combines fields from those three tables.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiVeiculoReservaModel
    {
        [Column("VEI_VEICULO.EMPRESA")]
        public int Empresa { get; set; }

        [Column("VEI_VEICULO.VEICULO")]
        public string Veiculo { get; set; }

        [Column("VEI_VEICULO.RESERVADO")]
        public char Reservado { get; set; }

        /// <summary>
        /// Every reservation field other than Empresa and Reservado is nullable, so those columns
        /// can come back null.
        /// </summary>
        [Column("VEI_VEICULO.CLIENTE_RESERVA")]
        public int? ClienteReserva { get; set; }

        [Column("FAT_CLIENTE.NOME")]
        public string NomeClienteReserva { get; set; }

        [Column("VEI_VEICULO.OBSERVACAO_RESERVA")]
        public string ObservacaoReserva { get; set; }

        [Column("VEI_VEICULO.DTA_RESERVA")]
        public DateTime? DtaReserva { get; set; }

        [Column("VEI_VEICULO.DTA_FIM_RESERVA")]
        public DateTime? DtaFimReserva { get; set; }

        /// <summary>
        /// The Vendedor reference spans three columns, EmpresaVendedorReserva,
        /// RevendaVendedorReserva and VendedorReserva, each of which may be null.
        /// </summary>
        [Column("VEI_VEICULO.EMPRESA_VENDEDOR_RESERVA")]
        public int? EmpresaVendedorReserva { get; set; }

        [Column("VEI_VEICULO.REVENDA_VENDEDOR_RESERVA")]
        public int? RevendaVendedorReserva { get; set; }
        [Column("VEI_VEICULO.VENDEDOR_RESERVA")]
        public int? VendedorReserva { get; set; }

        [Column("FAT_VENDEDOR.NOME")]
        public string NomeVendedorReserva { get; set; }

        [Column("VEI_VEICULO.TIPO_RESERVA")]
        public int? TipoReserva { get; set; }
    }
}
