/*
 * Translates the numeric acknowledgement codes that come back from the promotion engine into a
 * Portuguese description and a recommended action, and turns a code into either nothing or a
 * thrown exception. ObterAcks builds the full code table, ObterAck searches it and falls back to a
 * generic entry for unknown codes, AckMessageException formats one entry into a single message
 * string, and AckException throws that message for any positive code. All members are static and
 * keep no state between calls, since the table is rebuilt every time it is read. Callers need no
 * setup or call order.
 */
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.BeltaroPromo.Motor;

namespace MelveLin.Application.BeltaroPromo.Motor
{
    /// <summary>
    /// Static helper holding the acknowledgement catalogue. Nothing is cached in fields, so each
    /// lookup works from a newly built list and no instance is ever needed.
    /// </summary>
    public class BeltaroPromoAckModulo
    {
        /// <summary>
        /// Returns every known acknowledgement as a model with Valor (the numeric code), Descricao
        /// (what went wrong) and AcaoRecomendada (what to do about it). The entries are written in
        /// ascending Valor order and grouped by comments into general, voucher and customer codes.
        /// Lookups in ObterAck do not depend on that order. The order only matters if a Valor were
        /// ever repeated, because FirstOrDefault would then return the earlier entry. In the table
        /// as written, each Valor appears once.
        /// </summary>
        public static IList<BeltaroPromoAckModel> ObterAcks()
        {
            // A new List is allocated on every call, so a caller that adds, removes or edits
            // entries in the returned list changes only its own copy. The next call to ObterAcks,
            // including the ones made inside ObterAck, sees the table exactly as written here.
            // Each call costs a full rebuild of every model object.
            return new List<BeltaroPromoAckModel>()
            {
                new BeltaroPromoAckModel()
                {
                    // Code 0 is the success entry, described as no errors with the advice to use
                    // the response. AckMessageException and AckException both stop at codigo <= 0
                    // before any lookup, so this entry is reached only through a direct ObterAcks
                    // or ObterAck call. It never becomes an error message or an exception.
                    Valor = 0,
                    Descricao = "Não houve erros.",
                    AcaoRecomendada = "Utilizar a resposta."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 1,
                    Descricao = "Erro de comunicação ou a mensagem é ilegível.",
                    AcaoRecomendada = "Reenviar a mensagem e, se o erro persistir, revalidar seu formato."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 2,
                    Descricao = "A seção não foi iniciada ou não existe tal seção.",
                    AcaoRecomendada = "Faça login conforme descrito em \"Gerenciamento deseções\"."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 3,
                    Descricao = "A validação falhou na mensagem.",
                    AcaoRecomendada = "Revalidar o formato de mensagem. Pode-se também consultar o arquivo" +
                                      " de registro do Motor para definir com mais precisão qual foi o erro."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 2001,
                    Descricao = "A avaliação falhou.",
                    AcaoRecomendada =
                        "Comunique-se com o Administrador do Motor de Promoções para que, através do " +
                        "arquivo de registro, o erro seja estabelecido."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 2002,
                    Descricao = "Não há mapa válido para o cálculo do bilhete ou mensagem recebida.",
                    AcaoRecomendada = "Utilizar um mapa existente ou não aplicar promoções."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 2003,
                    Descricao = "A seção está em uso.",
                    AcaoRecomendada = "Espere cerca de 3 segundos e tente carregar novamente."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 2004,
                    Descricao = "Erro de instanciação da sessão geral.",
                    AcaoRecomendada = "Entre emcontato com o administrador do Motor de Promoções para " +
                                      "monitorar o equipamento onde o motor está funcionando."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 2005,
                    Descricao = "Time out da seção.",
                    AcaoRecomendada = "A seção expirou.Se, durante a avaliação da sessão, a mesma " +
                                      "terminar por time out, uma mensagem é enviada com ack 2005. " +
                                      "Espere e tente novamente o carregamento."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 4001,
                    Descricao = "A avaliação da sugestão falhou.",
                    AcaoRecomendada =
                        "Comunique-se com o administrador do Motor de Promoções para que, através do arquivo " +
                        "de registro, o erro seja estabelecido. Geralmente, esse erro pode " +
                        "tem a ver com um tipo de ssuggest-seq ou suggest-seq-type inválidos " +
                        "ou algum outro erro na avaliação das sugestões."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 8296,
                    Descricao = "Existem erros na validação.",
                    AcaoRecomendada = "Este erro ocorre com Status = loyaltyvalidationex " +
                                      "e FinishEx, o arquivo de log deve ser analisado para estabelecer " +
                                      "qual foi o erro.Este erro de validação será relatado na tag </ errors " +
                                      "> no corpo da resposta com ACK = \"8296\"."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 8297,
                    Descricao = "Indica que o corpo da mensagem está vazio.",
                    AcaoRecomendada = "Esse erro é dado com Status=LoyaltyValidation, " +
                                      "LoyaltyActivation e LoyaltyTransfer, e ocorre quando a" +
                                      " tag de mensagem não contém nenhum elemento de fidelidade."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 8298,
                    Descricao = "Se solicitar a recuperação da transação original, mas não enviar qual é.",
                    AcaoRecomendada = "Revisar a confirmação da mensagem enviada de POS para a PROMO central, " +
                                      "a fim de verificar a existência do atributo OriginalTransaction."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 8299,
                    Descricao = "Erro genérico no envio para a PROMO central.",
                    AcaoRecomendada =
                        "Entre em contato com o administrador PROMO para monitorar o computador onde o " +
                        "console da PROMO está em execução."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9000,
                    Descricao = "A mensagem não possui um ticket associado.",
                    AcaoRecomendada = "Reenviar a mensagem e, se o erro persistir, revalidar seu formato. " +
                                      "Verifique a sequência demensagens enviadas."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9001,
                    Descricao = "Existe uma transação pendente.",
                    AcaoRecomendada = "Uma nova transação foi recebida para ser processada, " +
                                      "mas já existe uma pendente.Uma mensagem deve" +
                                      " ser enviada com status=commit/rolback para concluir a " +
                                      "transação anterior."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9002,
                    Descricao = "Não existe nenhuma transação pendente.",
                    AcaoRecomendada = "Uma mensagem foi recebida com status=commit ou rollback, " +
                                      "mas não havia nenhuma transação prévia pendente." +
                                      "Revisar a mensagem que estão sendo enviadas para o motor, principalmente em " +
                                      "sua sequência lógica."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9003,
                    Descricao =
                        "A informação de uma transação anterior foi solicitada, mas o ID da mesma não foi informado.",
                    AcaoRecomendada = "Verificar se a propriedade originalTransactiontem um valor e se é válido."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9004,
                    Descricao = "As informações de uma transação anterior foram solicitadas, mas a transação não existe.",
                    AcaoRecomendada = "Verificar o ID da transação original que está sendo informado."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9005,
                    Descricao = "Indica que o Console está no modo OfflineEm alguns casos, como o loyaltyTransfer, " +
                                "se o console estiver no modo Offline, essa operação não pode ser realizada.",
                    AcaoRecomendada =
                        "Entre em contato com o administrador daPROMO para verificar o computador onde o console" +
                        " de PROMO está sendo executado."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9006,
                    Descricao = "Trabalho de conclusão de transações",
                    AcaoRecomendada = "Entre em contato com o administrador do aplicativo e revise as configurações " +
                                      "do console para restabelecer o serviço."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9007,
                    Descricao = "O \"CompanyId\" não está indicado no cabeçalho da mensagem.",
                    AcaoRecomendada = "Verificar os dados enviados"
                },
                //Voucher
                new BeltaroPromoAckModel()
                {
                    Valor = 9101,
                    Descricao = "Cupom não encontrado",
                    AcaoRecomendada = "Verificar os dados solicitados"
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9102,
                    Descricao = "Cupom consumido",
                    AcaoRecomendada = "Verifique se o cupom não foi usado"
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9103,
                    Descricao = "Cupom inativo",
                    AcaoRecomendada = "Verifique se o cupom solicitado está ativo."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9104,
                    Descricao = "O tipo de cupom não foi encontrado",
                    AcaoRecomendada = "Verificar o valor informado na mensagem."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9105,
                    Descricao = "O cupom expirou.",
                    AcaoRecomendada = "O cupom venceu, com isso, se torna necessária a verificação desta situação."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9106,
                    Descricao = "O número máximo de utilizações foi atingido",
                    AcaoRecomendada = "Verificar essa situação"
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9107,
                    Descricao = "O cupom foi nominado e nenhum cliente foi informado",
                    AcaoRecomendada = "Verificar essa situação"
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9108,
                    Descricao = "O tipo de cupom não está ativo",
                    AcaoRecomendada = "Verificar o tipo de cupom"
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9109,
                    Descricao = "O valor enviado não corresponde ao valor do cupom",
                    AcaoRecomendada = "Verificar o valor do cupom"
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9110,
                    Descricao = "Cupom não utilizado",
                    AcaoRecomendada = "O cupom inscrito na transação não participou de nenhuma promoção."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9111,
                    Descricao = "Cupom utilizado parcialmente",
                    AcaoRecomendada =
                        "Indica que o cupom não permite o uso parcial, mas está tentando usá-lo parcialmente." +
                        "Neste caso, se um compromisso for enviado confirmando a transação, o cupom será consumido (Detecção de Fraude)."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9201,
                    Descricao = "O cabeçalho da transação não foi encontrado.",
                    AcaoRecomendada = "Normalmente, devido a um erro interno. Consultar com o administrador do sistema."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9500,
                    Descricao = "O cartão loyalty não foi encontrado.",
                    AcaoRecomendada = "Verificar os dados solicitados"
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9501,
                    Descricao = "Cartão fidelidade desativado",
                    AcaoRecomendada = "Verifique os dados solicitados. " +
                                      "Para algumas ações, apenas cartões fidelidade habilitados podem ser processados"
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9502,
                    Descricao = "Cartão fidelidade cancelado",
                    AcaoRecomendada = "Verifique os dados solicitados. " +
                                      "Não se pode interagir com cartões fidelidade cancelados"
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9503,
                    Descricao = "O tipo de cartão fidelidade não foi encontrado",
                    AcaoRecomendada = "Verificar os dados solicitados"
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9504,
                    Descricao = "Tipo de cartão não ativo",
                    AcaoRecomendada = "Verifique os dados solicitados. Não se pode interagir com tipos de cartões inativos"
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9505,
                    Descricao = "Tipo de cartão não recarregável",
                    AcaoRecomendada = "Verifique os dados solicitados. " +
                                      "Para opções de carga ou recarga, o tipo de cartão deve ser recarregável"
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9506,
                    Descricao = "O cartão já tem um cliente associado",
                    AcaoRecomendada = "Verificar o cliente enviado no cartão de ativação."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9507,
                    Descricao = "O status do cartão enviado não existe.",
                    AcaoRecomendada = "Verificar se um status do cartão foi enviado, " +
                                      "na ativação, válido (ENABLED, DISABLED) –Em maiúscula -"
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9508,
                    Descricao = "O cartão não se aplica ao benefício",
                    AcaoRecomendada = "Verificar se o tipo de cartão é recarregável ou se o cartão está ativado. " +
                                      "Outro erro pode ser que o tipo de cartão ao qual o " +
                                      "benefício estava ligado esteja inativo ou não exista na transação."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9509,
                    Descricao = "O cartão requer um cliente",
                    AcaoRecomendada = "Verifique se o tipo de cartão é necessário, pelo menos " +
                                      "um cliente deve participar da transação."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9510,
                    Descricao = "Cartão não autorizado",
                    AcaoRecomendada = "Isso acontece quando o tipo de cartão requer " +
                                      "CVV e não foi enviado ou foi mal inserido"
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9511,
                    Descricao = "Amount invalido",
                    AcaoRecomendada = "Quando se tenta descontar um montante maior do que a quantidade total do cartão, " +
                                      "esta mensagem aparecerá. Verifique se o montante é menor que o total. " +
                                      "Esse erro será relatado quando o tipo de cartão exigir o consumo total do " +
                                      "montante em uma única transação " +
                                      "e um montante com menor valor estiver sendo enviado Este erro será " +
                                      "relatado quando o tipo de cartão exigir umatransferência total do montante para " +
                                      "outro cartão do mesmo tipo e um chargeAmount com um valor inferior estiver sendo enviado."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9512,
                    Descricao = "Pelo menos dois cartões são necessários",
                    AcaoRecomendada = "Esta mensagem é utilizada para transferências. " +
                                      "São necessário dois cartões na mensagem A de origem na Seq=\"1\" " +
                                      "e a de destino na Seq=\"2\""
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9513,
                    Descricao = "O cartão não admite transferência.",
                    AcaoRecomendada = "Verifique se o cartão de origem admite transferência. Seja parcial ou total."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9514,
                    Descricao = "O cartão de destino está ativo",
                    AcaoRecomendada = "Verifique se o cartão de destino está inativo para uma transferência completa."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9515,
                    Descricao = "Os tipos de cartões não são os mesmos",
                    AcaoRecomendada = "Verifique se os tipos de cartões são os mesmos."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9516,
                    Descricao = "O saldo inserido é maior do que o limite de saldo",
                    AcaoRecomendada = "Verifique se o valor inserido para a cobrança de um cartão não é maior do que o" +
                                      " limite de saldo do tipo de cartão."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9517,
                    Descricao = "O tipo de cartão não suporta a atribuição do cliente",
                    AcaoRecomendada = "Este erro é específico para o próximo serviço de número de cartão " +
                                      "quando o tipo de cartão não é indicado."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9518,
                    Descricao = "O parâmetro companyId não foi especificado",
                    AcaoRecomendada = "Este erro é específico para o serviço de próximo número quando o identificador " +
                                      "da empresa que faz o pedido não é informado."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9519,
                    Descricao = "CompanyId inválido",
                    AcaoRecomendada = "O companyId especificado não foi encontrado."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9520,
                    Descricao = "Operação inválida",
                    AcaoRecomendada = "A operação solicitada não corresponde a uma operação válida"
                },
                // Clientes
                new BeltaroPromoAckModel()
                {
                    Valor = 9603,
                    Descricao = "Cliente inexistente",
                    AcaoRecomendada = "Verifique os dados inseridos na transação"
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9610,
                    Descricao = "ID do cliente em branco",
                    AcaoRecomendada = "Verifique os dados inseridos na transação"
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9611,
                    Descricao = "Nome do cliente em branco",
                    AcaoRecomendada = "Verifique os dados inseridos na transação"
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9612,
                    Descricao = "Sobrenome do cliente em branco",
                    AcaoRecomendada = "Verifique os dados inseridos na transação"
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9613,
                    Descricao = "ID de cliente em branco",
                    AcaoRecomendada = "Verifique os dados inseridos na transação"
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9614,
                    Descricao = "Nenhuma informação do cliente foi recebida",
                    AcaoRecomendada = "Verifique os dados inseridos na transação"
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9620,
                    Descricao = "Cliente existente",
                    AcaoRecomendada = "Verifique os dados inseridos na transação"
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9629,
                    Descricao = "Cliente inativo",
                    AcaoRecomendada = "Verifique os dados inseridos na transação"
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9901,
                    Descricao = "Erro inesperado do cupom.",
                    AcaoRecomendada = "Qualquer erro relacionado ao processamento de cupons que não seja " +
                                      "tipificado nos códigos acima. Consulte o administrador do sistema."
                },
                new BeltaroPromoAckModel()
                {
                    Valor = 9999,
                    Descricao = "Erro inesperado",
                    AcaoRecomendada = "Quaisquer erros no processamento de PROMO Central que não " +
                                      "sejam tipificados nos casos acima."
                }
            };
        }

        /// <summary>
        /// Throws a BeltaroException for any positive acknowledgement code and returns quietly
        /// otherwise. This lets a caller pass the engine's ack straight through after each response
        /// without checking it first. The exception message comes from AckMessageException, so the
        /// code, its description and its recommended action all travel inside the thrown exception.
        /// </summary>
        public static void AckException(int codigo)
        {
            // Zero is the success code, and negative values are treated the same way. For example,
            // AckException(0) and AckException(-5) both return without throwing, while
            // AckException(9102) throws. This guard matches the one in AckMessageException, so a
            // thrown exception always carries a non-empty message.
            if (codigo <= 0)
                return;

            // The message is built first and passed as the first constructor argument, followed by
            // null, 412, an empty string and null. The meaning of those remaining arguments is
            // defined by BeltaroException, not here. An unknown positive code still throws,
            // because ObterAck supplies a fallback entry instead of failing. For example, codigo
            // 1234 throws with the "Erro não mapeado" description.
            throw new MelveLin.ExceptionManager.BeltaroException(AckMessageException(codigo), null, 412, "", null);
        }

        /// <summary>
        /// Builds the human-readable error text for one acknowledgement code. It returns an empty
        /// string for codes at or below zero and a formatted line for every positive code, whether
        /// or not the code is in the table. This method is public, so callers can log the same text
        /// that AckException would throw without actually throwing.
        /// </summary>
        public static string AckMessageException(int codigo)
        {
            // The empty string here marks the success and non-positive case. It is also why
            // AckException checks codigo itself instead of testing this result: the two guards
            // must stay identical, or a code could throw with an empty message or skip a throw it
            // needed.
            if (codigo <= 0)
                return "";

            // ObterAck never returns null, so the property reads on the next line cannot fail for
            // an unknown code. They simply show the fallback texts instead.
            var ack = ObterAck(codigo);

            // The code, the description and the action are each wrapped in square brackets after a
            // fixed label. Tracing codigo 2003 through the table gives "Erro [2003] - Descrição [A
            // seção está em uso.] - Ação recomendada [Espere cerca de 3 segundos e tente carregar
            // novamente.]". For an unmapped code such as 1234, the same format is filled with
            // "Erro não mapeado" and the advice to check the latest Beltaro Promo documentation.
            return $"Erro [{codigo}] - Descrição [{ack.Descricao}] - Ação recomendada [{ack.AcaoRecomendada}]";
        }

        public static BeltaroPromoAckModel ObterAck(int codigo)
        {
            // A linear search over a freshly built list, matching on Valor alone. FirstOrDefault
            // returns the first matching entry, or null when nothing matches. The null case is the
            // signal for the fallback branch below.
            BeltaroPromoAckModel ack = ObterAcks().FirstOrDefault(x => x.Valor == codigo);

            // Unknown codes are not treated as failures here. They get a synthetic entry, so
            // callers such as AckMessageException can format any integer without a null check.
            if (ack == null)
            {
                // A new model is created for each miss and nothing is added to the table. A later
                // lookup of the same unknown code goes through the search and the fallback again,
                // and mutating the returned object never affects later results.
                ack = new BeltaroPromoAckModel();
                // The requested code is copied into Valor, so the fallback entry still reports the
                // exact number the engine sent. For example, ObterAck(1234).Valor is 1234, and the
                // formatted message shows "Erro [1234]".
                ack.Valor = codigo;
                // This fixed description marks any code missing from the table. Code that needs to
                // tell a catalogued error from an unknown one can compare against this text,
                // because no table entry uses it.
                ack.Descricao = "Erro não mapeado";
                // The fallback's recommended action points the reader to the engine's current
                // documentation. New codes are added by appending an entry to the list in
                // ObterAcks with a Valor not already used there.
                ack.AcaoRecomendada = "Verificar documentação mais recente do Beltaro Promo";
            }

            // The result is always a populated model. It is either the matching catalogue entry or
            // the fallback carrying the requested Valor, so callers never receive null from this
            // method.
            return ack;
        }
    }
}
