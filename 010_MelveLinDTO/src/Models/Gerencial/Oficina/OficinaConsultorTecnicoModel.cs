/*
 * Declares data-only shapes with public get/set properties and no behavior. There are two row
 * types that share seller, accumulated, daily and total value and count fields. The second adds
 * goal, parts, services, difference, ticket and passage fields. There is also a filter class,
 * which a subclass of GerencialFiltroPadraoModel carries as a property.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace MelveLin.DTO.Models.Gerencial.Oficina
{
    public class OficinaConsultorTecnicoAbertasModel
    {
        public int ordem { get; set; }
        public string vendedor { get; set; }
        public double vlrAcumulado { get; set; }
        public double vlrFranquiaAcu { get; set; }
        public double vlrDia { get; set; }
        public double vlrFranquiaDia { get; set; }
        public double vlrTotal { get; set; }
        public int qtdAcumulado { get; set; }
        public int qtdDia { get; set; }
        public int qtdTotal { get; set; }
        public int codVendedor { get; set; }
        public string _Ordemlinha { get; set; }
    }

    /// <summary>
    /// Repeats the fields of OficinaConsultorTecnicoAbertasModel instead of inheriting them, so a
    /// field added to one type does not appear in the other.
    /// </summary>
    public class OficinaConsultorTecnicoFaturadasModel
    {
        public int ordem { get; set; }
        public string vendedor { get; set; }
        public int codVendedor { get; set; }
        public double vlrAcumulado { get; set; }
        public double vlrFranquiaAcu { get; set; }
        public double vlrDia { get; set; }
        public double vlrFranquiaDia { get; set; }
        public double vlrTotal { get; set; }
        public double vlrObjetivo { get; set; }
        public double vlrObjetivoMo { get; set; }
        public int qtdAcumulado { get; set; }
        public int qtdDia { get; set; }
        public int qtdTotal { get; set; }
        public double vlrPecas { get; set; }
        public double vlrServicos { get; set; }
        public double vlrDifPeca { get; set; }
        public double vlrDifMo { get; set; }
        public double ticketMedio { get; set; }
        public string _Ordemlinha { get; set; }
        public double ticketMedios { get; set; }
        public double ticketMediop { get; set; }
        public int qtdPassagens { get; set; }
    }

    public class FiltrosOficinaConsultorTecnico
    {
        public bool considerarVendasInternas { get; set; }
        /// <summary>
        /// An int rather than a bool, so it can hold more than two settings.
        /// </summary>
        public int calcularTicketMedioTotal { get; set; }
        public int opcoesImpressao { get; set; }
        /// <summary>
        /// A char defaults to '\0' when no value is assigned.
        /// </summary>
        public char ConsultaOSAberta { get; set; }
    }

    public class GravaFiltrosOficinaConsultorTecnico : GerencialFiltroPadraoModel
    {
        /// <summary>
        /// Stays null until assigned; the base class supplies the shared filter fields.
        /// </summary>
        public FiltrosOficinaConsultorTecnico oficinaConsultorTecnico { get; set; }
    }
}
