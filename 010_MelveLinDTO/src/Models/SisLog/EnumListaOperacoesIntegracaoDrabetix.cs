/*
 * Drabetix log categories by interface: general operations 1, ServiceTablet recall calls 2 and 3,
 * DDT registrations 5 to 7, test drive scheduling 8 and errors 99.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    /// <summary>
    /// Drabetix log categories. No value 4 is defined, so numbers jump from 3 to 5.
    /// </summary>
    public enum EnumListaOperacoesIntegracaoDrabetix
    {
        [Description("Operações gerais")]                               Geral            = 1,
        [Description("ServiceTablet - Atualização Recall")]             AtualizacaoRecall  = 2,
        [Description("ServiceTablet - Consulta Recall")]                ConsultaRecall  = 3,
        [Description("DDT - Cadastro Leads")]                           Leads            = 5,
        [Description("DDT - Cadastro TestDrive")]                       TestDrive        = 6,
        [Description("DDT - Entrega de Veículo")]                       EntregaVeiculo   = 7,
        /// <summary>
        /// TD003 is the interface code given in the caption; AgendaTesteDrive, 8, is separate from
        /// TestDrive, 6, which is the DDT test drive registration.
        /// </summary>
        [Description("TD003 - Agenda Teste Drive")]                     AgendaTesteDrive = 8,
        [Description("Erro")]                                           Erro             = 99
    }
}
