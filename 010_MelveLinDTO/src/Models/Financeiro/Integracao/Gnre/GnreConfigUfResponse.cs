using System.Collections.Generic;
using MelveLin.DTO.Models.Financeiro.GNRE;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Gnre
{
    public class GnreConfigUfResponse
    {
        /// <summary>UF consultada.</summary>
        public string UF { get; set; }

        /// <summary>Código e descrição de situacaoConsulta devolvidos pelo portal GNRE.</summary>
        public string CodigoSituacao { get; set; }
        public string DescricaoSituacao { get; set; }

        /// <summary>'S'/'N' do portal: exigeUfFavorecida e exigeReceita.</summary>
        public string ExigeUfFavorecida { get; set; }
        public string ExigeReceita { get; set; }

        /// <summary>Receitas da UF (codigo e descricao de cada receita).</summary>
        public List<FinGnreReceitasModel> Receitas { get; set; }

        /// <summary>XML TConfigUf devolvido pelo portal.</summary>
        public string XmlRetorno { get; set; }
    }
}
