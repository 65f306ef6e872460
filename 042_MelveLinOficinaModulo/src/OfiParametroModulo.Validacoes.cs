/*
 * Checks an OfiParametroCompletoModel and the standard-service requests of this partial class
 * before they are saved. Each check raises a BeltaroException with code 412 and a Portuguese user
 * message at the first rule that fails. Each Valida method stands alone and reads only the request
 * passed in, so callers choose which rules run and in what order. IncluirServicoPadrao and
 * AlterarServicoPadrao share ValidacaoPreInclusao, which checks the fields and then looks for
 * duplicates in the grid rows sent with the request, before handing the data to
 * OfiServicoOsPadraoModulo. None of these methods read or write fields of the class.
 */
using MelveLin.DTO.Interfaces.Geral;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ralretor;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using MelveLin.Fabrica.Chrysler;
using MelveLin.Fabrica.Ford;
using MelveLin.Fabrica.GM;
using MelveLin.Fabrica.RENNOTIA;
using MelveLin.Fabrica.Drabetix;
using MelveLin.Fabrica.Renault;
using MelveLin.Fabrica.VW;
using MelveLin.Seguranca;
using Microsoft.IdentityModel.Tokens;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiParametroModulo : BaseModulo, IOfiParametroModulo
	{
        /// <summary>
        /// When ImpNfVeiculosOs is set to a value other than 83, all four vehicle invoice fields
        /// must be filled: transaction type, taxation code, CFOP and payment condition. A null
        /// ImpNfVeiculosOs skips the check entirely.
        /// </summary>
        private void ValidaOsGerarNfVeic(OfiParametroCompletoModel request)
        {
            if (request.ImpNfVeiculosOs != null && (int?)request.ImpNfVeiculosOs != 83)
            {
                if (string.IsNullOrEmpty(request.TipoTransacaoNfev) ||
                    request.CodigoTributacaoNfev == null || 
                    request.CodigoCfopNfev == null || 
                    request.CondPagtoNfev == null || 
                    string.IsNullOrEmpty(request.TipoTransacaoNfev) || 
                    request.CodigoTributacaoNfev == null ||
                    request.CodigoCfopNfev == null ||
                    request.CondPagtoNfev == null)
                {
                    throw new BeltaroException("É necessário informar todos os campos da aba O.S. > Gerar NF Veículos, do item: \r\nDados para geração da Nota Fiscal de Entrada/Saída do veículo na abertura e fechamento da O.S.!", null, 412);
                }
            }
        }

        /// <summary>
        /// The O.S. Acessórios group is all-or-nothing and keyed on TipoServicoOsint. Once an
        /// internal service type is given, the department, external transaction type, salesperson
        /// and request description all become mandatory. With TipoServicoOsint empty, nothing is
        /// checked.
        /// </summary>
        private void ValidaCamposOsAcessorios(OfiParametroCompletoModel request)
        {
            if (!string.IsNullOrEmpty(request.TipoServicoOsint) && (request.DepartamentoOsinterna == null || string.IsNullOrEmpty(request.TipoTransacaoExt) || request.VendedorOsinterna == null || string.IsNullOrEmpty(request.DesSolicitacaoOsint)))
            {
                throw new BeltaroException("É necessário informar todos os campos da aba O.S. Acessórios. \r\nDados para geração da O.S Interna após a Venda de veículo.", null, 412);
            }
        }

        /// <summary>
        /// Requires DocOs only when UsaOsDocumento equals 83; any other value, or null, leaves
        /// DocOs optional.
        /// </summary>
        private void ValidaDocumentoOs(OfiParametroCompletoModel request)
        {
            if (request.UsaOsDocumento != null && (int?)request.UsaOsDocumento == 83 && request.DocOs == null)
            {
                throw new BeltaroException($"O campo {"Documento da OS"} deve ser preenchido.", null, 412);
            }
        }

        /// <summary>
        /// Follows the same pattern as ValidaDocumentoOs, but is keyed on UsaPreOsDocumento and
        /// requires CodOsEspecial instead.
        /// </summary>
        private void ValidaFormularioEspecial(OfiParametroCompletoModel request)
        {
            if (request.UsaPreOsDocumento != null && (int?)request.UsaPreOsDocumento == 83 && request.CodOsEspecial == null)
            {
                throw new BeltaroException($"O campo {"Formulário Especial"} deve ser preenchido.", null, 412);
            }
        }

        /// <summary>
        /// When EmitirNfdesclivrGarantia equals 83, both the transaction type and the payment
        /// condition for free-description warranty invoices are required.
        /// </summary>
        private void ValidaCheckboxNFDescLivre(OfiParametroCompletoModel request)
        {
            if (request.EmitirNfdesclivrGarantia != null && (int?)request.EmitirNfdesclivrGarantia == 83)
            {
                if (string.IsNullOrEmpty(request.TipoTransacaoNfdesclgar) || request.CondpagNfdesclgar == null)
                {
                    throw new BeltaroException($"É necessário informar todos os campos do item: \r\nEmitir N.F.Descr.Livre das Peças nas O.S.de Garantia, no nome do cliente - Legislação de MG!", null, 412);
                }
            }
        }

        /// <summary>
        /// Runs only for TipoRentabilidade 67. It demands all seven class percentages plus two
        /// stock-month limits, where D1 is positive, D2 exceeds 2, and D2 is at least 2 above D1.
        /// For example, D1 = 1 and D2 = 3 passes (3 - 1 = 2), while D1 = 2 and D2 = 3 fails because
        /// the gap is only 1.
        /// </summary>
        public void PermiteGravarCamposRentabilidadeClassificacaoABC(OfiParametroCompletoModel request)
        {
            if (request.TipoRentabilidade != null && (int?)request.TipoRentabilidade == 67)
            {
                if (request.PerRentclassN == null || request.PerRentclassA == null || request.PerRentclassB == null || request.PerRentclassC == null || request.PerRentclassD1 == null || request.PerRentclassD2 == null || request.PerRentclassD3 == null || request.QtdMesestoquemaxD1 == null || request.QtdMesestoquemaxD1 <= 0 || request.QtdMesestoquemaxD2 == null || request.QtdMesestoquemaxD2 <= 2 || (request.QtdMesestoquemaxD2 - request.QtdMesestoquemaxD1) < 2)
                {
                    throw new BeltaroException("Informe todos os campos de Rentabilidade pela Classificacão ABC na aba [Rentabilidade]!", null, 412);
                }
            }
        }

        public void ValidaRentabilidade(OfiParametroCompletoModel request)
        {
            if ((request.TipoRentabilidade != null && ((int?)request.TipoRentabilidade == 73 || (int?)request.TipoRentabilidade == 84))
                && request.PerRentabilidade == null || request.PerRentabilidade.Equals(0))
            {
                throw new BeltaroException("[Erro 2039] Percentual de Rentabilidade não definido.", null, 412);
            }
        }

        /// <summary>
        /// Applies only when TelaAgendamentoOficina is 1. Equal values pass, so AtrasoAgenda 10
        /// with ToleranciaAgendamento 10 is accepted, while 15 against 10 throws.
        /// </summary>
        public void ValidaTempoAtrasoTempoTolerancia(OfiParametroCompletoModel request)
        {
            if(request.TelaAgendamentoOficina == 1)
            {
                if(request.AtrasoAgenda > request.ToleranciaAgendamento)
                {
                    throw new BeltaroException("O campo Tempo p/Atraso (Estilo Outlook) deve ser menor \nque o campo Tempo de Tolerância para Agendamento.", null, 412);
                }
            }
        }

        /// <summary>
        /// With novaValidacao false, the default, the pre-OS document, the days-ahead count and the
        /// receiving checklist must all be empty. With novaValidacao true, the rule instead
        /// requires DocPreOs when UsaPreOsDocumento equals 83.
        /// </summary>
        public void ValidaChecklistPadraoRenault(OfiParametroCompletoModel request, bool novaValidacao = false)
        {
            if (novaValidacao != true)
            {
                if (request.DocPreOs != null ||
                    request.DiasAntecedPreOs != null ||
                    request.ListaPadraoRecebimento != null
                   )
                {
                    throw new BeltaroException("Esta concessionária utiliza o Check-List Padrão Renault. \n" +
                            "Os campos da aba O.S./Modelos, 'Documento da Pré-OS' e 'Quantidade Máxima de dias antecedentes para Impressão da Pré-OS' \n"+
                            "e o campo da aba Geral \"Check List padrão para recebimento do veículo\" não podem estar preenchidos.", null, 412);
                }
            }
            else
            {
                if (request.UsaPreOsDocumento != null &&
                    (int?)request.UsaPreOsDocumento == 83 &&
                    request.DocPreOs == null
                   )
                {
                    throw new BeltaroException($"O campo {"Dcumento da Pré-OS"} deve ser preenchido.", null, 412);
                }
            }
        }

		/// <summary>
		/// Validates the request as a new record, so any grid row already carrying the same Servico
		/// is rejected. It then inserts six fields of the request and returns the string produced
		/// by InsereOfiServicoOsPadrao.
		/// </summary>
		public string IncluirServicoPadrao(IncluirServicosPadraoRequest request)
		{
			OfiServicoOsPadraoModulo ofiServicoOsPadroes = new OfiServicoOsPadraoModulo();

			ValidacaoPreInclusao(request);

            return ofiServicoOsPadroes.InsereOfiServicoOsPadrao(new ObtemDadosOfiServicoOsPadrao
			{
				Empresa = request.Empresa,
				Revenda = request.Revenda,
				Servico = request.Servico,
				TipoOs = request.TipoOs,
				Mecanico = request.Mecanico,
				Valor = request.Valor
			});
		}

		/// <summary>
		/// Validation runs on DadosAtualizados together with the previous Servico from
		/// DadosAntigos, so keeping the same service does not collide with its own grid row. The
		/// whole request, old and new data alike, is passed to UpdateOfiServicoOsPadrao.
		/// </summary>
		public string AlterarServicoPadrao(AlteraOfiServicoOsPadrao request)
		{
			OfiServicoOsPadraoModulo ofiServicoOsPadroes = new OfiServicoOsPadraoModulo();

			ValidacaoPreInclusao(request.DadosAtualizados, true, request.DadosAntigos.Servico);
			
			return ofiServicoOsPadroes.UpdateOfiServicoOsPadrao(request);
		}

		/// <summary>
		/// Checks run in a fixed order and stop at the first failure: type, model, service, value
		/// present, value non-zero, mechanic present and non-zero, then duplicates in
		/// DadosObtidosGrid matched by Servico.
		/// </summary>
		private static void ValidacaoPreInclusao(IncluirServicosPadraoRequest request, bool ehAlterar = false, int? servicoAntigo = null)
		{
			if (string.IsNullOrEmpty(request.TipoOs.ToString()))
				throw new BeltaroException(string.Format("O TipoOs deve ser informado."), null, 412);

			if(string.IsNullOrEmpty(request.ModeloServico))
				throw new BeltaroException(string.Format("O campo Modelo Serviço deve ser informado."), null, 412);

			if (request.Servico == null)
				throw new BeltaroException(string.Format("O Mão de Obra deve ser informado."), null, 412);

			if (request.Valor == null)
				throw new BeltaroException(string.Format("O Valor deve ser informado."), null, 412);

			if (request.Valor == 0)
				throw new BeltaroException(string.Format("O Valor deve ser maior que zero."), null, 412);

			if (request.Mecanico == null || request.Mecanico == 0)
				throw new BeltaroException(string.Format("O Mecanico deve ser informado."), null, 412);

			if (ehAlterar)
			{
				// On edit, the duplicate search runs only if Servico changed. For example, old 10
				// and new 10 skip the search, while old 10 and new 12 fail if any grid row has
				// Servico 12.
				if (request.Servico != servicoAntigo)
					if (request.DadosObtidosGrid.Count > 0 && request.DadosObtidosGrid.Where(x => x.Servico == request.Servico).ToList().Count > 0)
						throw new BeltaroException(string.Format("Os campos Modelo Serviço e Mão de Obra já estão cadastrados."), null, 412);
			}
			else
			{
				if (request.DadosObtidosGrid.Count > 0 && request.DadosObtidosGrid.Where(x => x.Servico == request.Servico).ToList().Count > 0)
					throw new BeltaroException(string.Format("Os campos Modelo Serviço e Mão de Obra já estão cadastrados."), null, 412);
			}
		}
		
		/// <summary>
		/// Compares the two transaction codes by string equality, so two identical codes, or two
		/// nulls, are refused and any difference passes.
		/// </summary>
		public void ControleCampoTipoTransacao(string tipoTransacaoNfDesclGar, string tipoTransacaoGar)
		{
			if (tipoTransacaoNfDesclGar == tipoTransacaoGar)
			{
				throw new BeltaroException("Não é possível parametrizar a emissão da nota de garantia com a mesma transação das notas de descrição livre.", null, 412);
			}
		}
	}
}
