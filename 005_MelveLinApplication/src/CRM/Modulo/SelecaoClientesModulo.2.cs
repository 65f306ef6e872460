/*
 * For every public property of CoonsultaSelecaoClientesRequest, the method writes that property's
 * PropertyInfo text into dadosFiltro.Nome and then calls GravaFiltrosDaPesquisa with the same
 * filter object and request. The calls run in reflection order, one per property.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text;
using MelveLin.CRM.Modulo;
using MelveLin.DTO;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Fabrica.Zentemex.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Enum;
using MelveLin.Infra.Modulos;
using MelveLin.IntegracaoContabil.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Model;

namespace MelveLin.Application.CRM.Modulo
{
    public partial class SelecaoClientesModulo
    {
        public void PercorreComponentes(GravaFiltrosPesquisa dadosFiltro, CoonsultaSelecaoClientesRequest filtros)
        {
            // The property list comes from the declared type, not from the runtime type of
            // filtros.
            foreach (var propriedade in typeof(CoonsultaSelecaoClientesRequest).GetProperties())
            {
                // The same dadosFiltro instance is reused on every pass, so Nome holds the current
                // property's text only until the next pass overwrites it.
                dadosFiltro.Nome = propriedade.ToString();
                GravaFiltrosDaPesquisa(dadosFiltro, filtros);
            }
        }
    }
}
