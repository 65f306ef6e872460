/*
 * Holds a fixed table of reasons for ICMS relief (ICMS desonerado) used in vehicle negotiations.
 * Each call builds a new list, so callers can change the result without touching later calls.
 */
using MelveLin.DTO.Models.CRM;
using System.Collections.Generic;

namespace MelveLin.CRM.Modulo
{
    public class NegociacoesRecepcaoVeiculosFAAModulo
    {
        /// <summary>
        /// Returns the codes in ascending order. Code 2 is absent. The descriptions for codes 1 to
        /// 9 repeat the code as an "N=" prefix, but those from 10 upward do not.
        /// </summary>
        public List<MotivoICMSDesoneradoModel> GetMotivoDesonerado()
        {
            // Nothing here touches the database. The list is created again on every call, so a
            // caller that sorts or filters it never changes what another caller gets.
            return new List<MotivoICMSDesoneradoModel>()
            {
                new MotivoICMSDesoneradoModel { Codigo = 1, Descricao = "1=Táxi" },
                new MotivoICMSDesoneradoModel { Codigo = 3, Descricao = "3=Produtor Agropecuário" },
                new MotivoICMSDesoneradoModel { Codigo = 4, Descricao = "4=Frotista/Locadora" },
                new MotivoICMSDesoneradoModel { Codigo = 5, Descricao = "5=Diplomático/Consultar" },
                new MotivoICMSDesoneradoModel { Codigo = 6, Descricao = "6=Utilitários e Motocicletas da Amazônia Ocidental e Áreas de Livre Comércio (Resolução 714/88 e 790/94 - CONTRAN e suas alterações)" },
                new MotivoICMSDesoneradoModel { Codigo = 7, Descricao = "7=SUFRAMA" },
                new MotivoICMSDesoneradoModel { Codigo = 8, Descricao = "8=Venda a Órgão Público" },
                new MotivoICMSDesoneradoModel { Codigo = 9, Descricao = "9=Outros (NT 2011/004)" },
                new MotivoICMSDesoneradoModel { Codigo = 10, Descricao = "Deficiente Condutor (Convênio ICMS 38/12)" },
                new MotivoICMSDesoneradoModel { Codigo = 11, Descricao = "Deficiente Não Condutor (Convênio ICMS 38/12"},
                new MotivoICMSDesoneradoModel { Codigo = 12, Descricao = "Órgão de fomento e desenvolvimento agropecuário" },
                new MotivoICMSDesoneradoModel { Codigo = 90, Descricao = "Solicitado Pelo Fisco"},
            };
        }
    }
}
