using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Sirenix.OdinInspector;

//manages all the Question Controllers. they are displayed by group in a specific order.
public class ScreenQCMController : MonoBehaviour
{
    /// <summary>
    /// Key under which QCMEnded stores this quiz's score through PlayerManager.SetPlayerAnswer.
    /// </summary>
    public string quizzID;
    public Question[] questions;
    public UnityEvent onQuestionsOver;
    public QCMAnswerController answerPrefab;
    //les infos à relier dans l'editeur
    [FoldoutGroup("structure")]
    public VoiceOverController voiceOverController;
    //validation de la réponse
    [FoldoutGroup("structure")]
    public Button validateAnswerBtn;
    [FoldoutGroup("structure")]
    public Button nextQuestionBtn;
    [FoldoutGroup("structure")]
    public Text questionDisplay;
    [FoldoutGroup("structure")]
    public Transform answerContainer;
    [FoldoutGroup("structure")]
    public GameObject questionPanel;
    [FoldoutGroup("structure")]
    public GameObject questionCanvas;
    [FoldoutGroup("structure")]
    public Animator questionPanelAnimator;
    [FoldoutGroup("structure")]
    public CanvasGroup questionPanelCanvasGroup;
    [FoldoutGroup("structure")]
    public ToggleGroup answerToggleGroup;
    [FoldoutGroup("structure")]
    public CanvasGroup answersPanelCanvasGroup;
    //les donnees de l'écran
    private int playIndex;
    private int nCorrectAnswers;
    private int nTries;
    private bool ended;

    /// <summary>
    /// Resets the counters and builds the first question at load, so questions must hold at least
    /// one entry.
    /// </summary>
    private void Awake()
    {
        playIndex = 0;
        nCorrectAnswers = 0;
        nTries = 0;
        ended = false;
        Display();
    }

    /// <summary>
    /// If the first question has no voice lines, the voices already loaded stay in place and
    /// PlayNextVoice carries on with them.
    /// </summary>
    public void ReadFirstQuestion()
    {
        //lecture des phrases liées
        if(questions[playIndex].questionVoiceOver != null && questions[playIndex].questionVoiceOver.Length > 0)
        {
            voiceOverController.SetNewVoices(questions[playIndex].questionVoiceOver);
        }
        voiceOverController.PlayNextVoice();
    }

    //pour les anim animator
    public void GotoNextQuestion()
    {
        voiceOverController.Stop();
        // The test is on the next index, so leaving the last question ends the quiz instead of
        // fading the panel.
        if(playIndex+1 < 0 || playIndex+1 >= questions.Length)
        {
            QCMEnded();
            return;
        }
        //si tout s'est bien passé, on passe à la question suivante
        if (playIndex >= 0 && playIndex < questions.Length)
        {
            //pour les anim animator
            if (questionPanelAnimator != null && questionPanelCanvasGroup.alpha > 0.5f)
            {
                questionPanelAnimator.SetTrigger("Fade10");
            }
            //sinon juste changement de texte avec un fade off
            else
            {
                SetNextQuestion();
            }
        }
    }

    //pour l'anim animator
    public void SetNextQuestion()
    {
        Debug.Log("SetNextQuestion");
        //reset le nombre de tentatives
        nTries = 0;
        playIndex++;
        //vérifie que c'est le dernier screen
        if (playIndex < 0 || playIndex >= questions.Length)
        {
            QCMEnded();
            return;
        }
        else
        {
            Display();
            //lecture des phrases liées
            if (questions[playIndex].questionVoiceOver != null && questions[playIndex].questionVoiceOver.Length > 0)
            {
                voiceOverController.SetNewVoices(questions[playIndex].questionVoiceOver);
            }
        }
        //pour l'anim
        if (questionPanelAnimator != null && questionPanelCanvasGroup.alpha < 0.5f)
        {
            questionPanelAnimator.SetTrigger("Fade01");
        }
        else
        {
            questionPanel.SetActive(true);
            voiceOverController.PlayNextVoice();
            answersPanelCanvasGroup.interactable = true;
        }
    }

    /// <summary>
    /// Odin button for previewing from the inspector. It rebuilds the display only and leaves the
    /// score and tries as they are.
    /// </summary>
    [Button]
    public void DisplayFirstQuestion()
    {
        playIndex = 0;
        Display();
    }

    //affiche la question en cours, pour l'anim animator
    private void Display()
    {
        //affichage des boutons necessaires à la question
        validateAnswerBtn.gameObject.SetActive(true);
        nextQuestionBtn.gameObject.SetActive(false);
        //affiche la question en cours
        questionDisplay.text = TextManager.GetValue(questions[playIndex].question);
        //nettoyage de l'affichage précédent
        foreach (Transform child in answerContainer)
        {
            // The current question's own controllers are kept and refreshed below.
            if (Array.Exists(questions[playIndex].answers, a => a.controller != null && a.controller.transform == child))
                continue;
            // Destroy is deferred and not allowed outside play mode, so the editor path uses
            // DestroyImmediate.
            if (Application.isPlaying)
                Destroy(child.gameObject);
            else
                DestroyImmediate(child.gameObject);
        }
        //puis met en place les réponses à afficher pour la question en cours
        foreach (Answer a in questions[playIndex].answers)
        {
            // Only answers without a controller get a new instance. Existing controllers are
            // refreshed through Set.
            if (a.controller == null)
            {
                //l'instantie en tant qu'enfant de l'onglet, pas besoin de savoir sa position, elle sera rangée en auto dans l'ordre (le prefab l'impose)
                a.controller = Instantiate(answerPrefab, answerContainer, false);
                // Single-answer toggles share one group so only one can be on at a time.
                // Multiple-answer toggles stay independent.
                if (questions[playIndex].type == QuestionType.SingleAnswer)
                    a.controller.toggle.group = answerToggleGroup;
            }
            a.controller.Set(a);
        }
    }

    /// <summary>
    /// Hook for the end of the fade-out animation.
    /// </summary>
    public void PanelFadeAt0()
    {
        SetNextQuestion();
    }

    /// <summary>
    /// Hook for the end of the fade-in. Answers stay locked until the panel is fully visible.
    /// </summary>
    public void PanelFadeAt1()
    {
        answersPanelCanvasGroup.interactable = true;
        voiceOverController.PlayNextVoice();
    }

    //verification de la validite de la réponse
    public void Validate()
    {
        voiceOverController.Stop();
        //test si toutes les checkboxes sont parfaites. la question est résolue si c'est vrai
        bool result = true;
        foreach (Answer a in questions[playIndex].answers)
        {
            if (a.controller.Selected() != a.isCorrect)
            {
                result = false;
                break;
            }
        }
        //si le player a selectionné les bonnes réponses
        if (result)
        {
            //on incremente le nombre de réponses justes
            nCorrectAnswers++;
            //on eteint la validation des questions, on affiche le bouton de question suivante.
            validateAnswerBtn.gameObject.SetActive(false);
            // Next is shown but disabled until the good-answer voice lines finish.
            nextQuestionBtn.gameObject.SetActive(true);
            nextQuestionBtn.interactable = false;
            //on montre les bonnes réponses
            questions[playIndex].HighlightGoodAnswers();
            //on désactive les réponses
            answersPanelCanvasGroup.interactable = false;
            //on peut lire les phrases liées
            if (questions[playIndex].goodAnswerVoiceOver != null && questions[playIndex].goodAnswerVoiceOver.Length > 0)
            {
                // Runs after the last good-answer line. On the last question it ends the quiz
                // instead of enabling Next.
                questions[playIndex].goodAnswerVoiceOver[questions[playIndex].goodAnswerVoiceOver.Length - 1].onOverAction += delegate
                {
                    //sur la dernière, on active la fin de screen
                    if (playIndex+1 < 0 || playIndex+1 >= questions.Length)
                    {
                        QCMEnded();
                    }
                    else
                        nextQuestionBtn.interactable = true;
                };
                voiceOverController.SetNewVoices(questions[playIndex].goodAnswerVoiceOver);
                voiceOverController.PlayNextVoice();
            }
            else if(playIndex + 1 < 0 || playIndex + 1 >= questions.Length)
            {
                QCMEnded();
            }
            else
            {
                // Without voice lines there is nothing to wait for, so the quiz moves on at once.
                GotoNextQuestion();
            }
        }
        //sinon, mauvaise réponse
        else
        {
            // nTries counts wrong submissions. With nTriesAllowed 2, the first miss gives a retry
            // and the second reveals the answers. A value of 1 or less reveals them on the first
            // miss.
            nTries++;
            //si le player a encore des tentatives, on affiche que sa réponse est fausse
            if (nTries < questions[playIndex].nTriesAllowed)
            {
                // Validate stays locked while the retry lines play and is re-enabled by their last
                // line.
                validateAnswerBtn.interactable = false;
                //on lui montre ses mauvaises réponses
                if (questions[playIndex].showBadAnswersOnFail)
                    questions[playIndex].HighlightPlayersBadAnswers();
                //on peut lire les phrases liées
                if (questions[playIndex].retryAnswerVoiceOver != null && questions[playIndex].retryAnswerVoiceOver.Length > 0)
                {
                    questions[playIndex].retryAnswerVoiceOver[questions[playIndex].retryAnswerVoiceOver.Length - 1].onOverAction += delegate
                    {
                        validateAnswerBtn.interactable = true;
                    };
                    voiceOverController.SetNewVoices(questions[playIndex].retryAnswerVoiceOver);
                    voiceOverController.PlayNextVoice();
                }
                else
                {
                    validateAnswerBtn.interactable = true;
                }
            }
            //sinon on affiche la bonne réponse, et on active la question suivante
            else
            {
                // Out of tries: the answer is revealed and nCorrectAnswers is not incremented.
                validateAnswerBtn.gameObject.SetActive(false);
                nextQuestionBtn.gameObject.SetActive(true);
                nextQuestionBtn.interactable = false;
                //on montre les bonnes réponses
                questions[playIndex].HighlightGoodAnswers();
                //on peut lire les phrases liées
                if (questions[playIndex].badAnswerVoiceOver != null && questions[playIndex].badAnswerVoiceOver.Length > 0)
                {
                    questions[playIndex].badAnswerVoiceOver[questions[playIndex].badAnswerVoiceOver.Length - 1].onOverAction += delegate
                    {
                        nextQuestionBtn.interactable = true;
                    };
                    voiceOverController.SetNewVoices(questions[playIndex].badAnswerVoiceOver);
                    voiceOverController.PlayNextVoice();
                }
                else
                {
                    GotoNextQuestion();
                }
            }
        }
    }
    //fonction qui signale la fin du script.
    public void QCMEnded()
    {
        // The score is a ratio from 0 to 1. For example, 3 right out of 4 questions stores 0.75.
        PlayerManager.SetPlayerAnswer(quizzID, (float)nCorrectAnswers / questions.Length);
        validateAnswerBtn.gameObject.SetActive(false);
        nextQuestionBtn.gameObject.SetActive(false);
        onQuestionsOver.Invoke();
    }

    /// <summary>
    /// Raises the end event without storing a score.
    /// </summary>
    public void GoToNextScreen()
    {
        onQuestionsOver.Invoke();
    }

    [Serializable]
    public class Question
    {
        public QuestionType type;
        public string question;
        public Answer[] answers;
        /// <summary>
        /// Total submissions allowed for a question, the first one included.
        /// </summary>
        public int nTriesAllowed = 2;
        public bool showBadAnswersOnFail = true;
        //Voice over des sous titres
        public VoiceOver[] questionVoiceOver;
        public VoiceOver[] goodAnswerVoiceOver;
        public VoiceOver[] retryAnswerVoiceOver;
        public VoiceOver[] badAnswerVoiceOver;

        /// <summary>
        /// Same test as Validate, but answers without a controller are ignored and the loop does
        /// not stop early.
        /// </summary>
        public bool GetResult()
        {
            bool result = true;

            foreach (Answer a in answers)
            {
                if (a.controller && a.controller.Selected() != a.isCorrect)
                    result = false;
            }

            return result;
        }

        public void HighlightGoodAnswers()
        {
            foreach (Answer a in answers)
            {
                if (a.isCorrect)
                    a.controller.Highlight(true);
            }
        }
        /// <summary>
        /// Flags only the wrong answers the player picked. By default they are also unticked so the
        /// retry starts from the right picks.
        /// </summary>
        public void HighlightPlayersBadAnswers(bool deselectPlayerBadAnswers = true)
        {
            foreach (Answer a in answers)
            {
                if (a.controller.Selected() && !a.isCorrect)
                {
                    a.controller.Highlight(false);
                    if (deselectPlayerBadAnswers)
                        a.controller.ResetSelected();
                }
            }
        }
    }

    [Serializable]
    public class Answer
    {
        public string text;
        public Sprite icon;
        public bool isCorrect;
        /// <summary>
        /// Filled by Display when the answer UI is built, then reused.
        /// </summary>
        public QCMAnswerController controller;
    }

    public enum QuestionType { MultipleAnswers, SingleAnswer };
}
