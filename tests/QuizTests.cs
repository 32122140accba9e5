/*
 * Drives the multiple-choice quiz screen end to end. Quiz assembles a ScreenQCMController from
 * inactive objects: an answer prefab, buttons wired to its Validate and GotoNextQuestion methods,
 * and an onQuestionsOver listener that counts into the over field. It then starts the engine. The
 * tests pick answers by clicking the toggle on each answer's controller and then validate. They
 * check the highlights, which buttons are interactable, and which clip the shared voice source
 * holds, stepping frames until each voice ends. One test covers retries, a reveal and the stored
 * score; the other covers the panel fade with no voices.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Type = ScreenQCMController.QuestionType;

public class QuizTests : ActivityWorld
{
    /// <summary>
    /// Counts onQuestionsOver calls; xUnit builds a new instance for each test, so it starts at 0
    /// every time.
    /// </summary>
    private int over;

    /// <summary>
    /// The answers follow the correct flags in order and are named by their index, so (false, true,
    /// false) gives answer0 to answer2 with only answer1 right. The question always gets one voice
    /// line, while voiced picks one line or none for the good, retry and bad voice-overs.
    /// </summary>
    private static ScreenQCMController.Question Question(Type type, bool voiced, params bool[] correct)
    {
        return new ScreenQCMController.Question
        {
            type = type,
            question = "question",
            answers = correct.Select((c, i) => new ScreenQCMController.Answer { text = "answer" + i, isCorrect = c }).ToArray(),
            questionVoiceOver = Lines(),
            goodAnswerVoiceOver = Lines(voiced ? 1 : 0),
            retryAnswerVoiceOver = Lines(voiced ? 1 : 0),
            badAnswerVoiceOver = Lines(voiced ? 1 : 0)
        };
    }

    private ScreenQCMController Quiz(params ScreenQCMController.Question[] questions)
    {
        // One template answer with a toggle, a label and two highlight objects; the quiz is
        // expected to make one child per answer under answerContainer, which the tests count.
        QCMAnswerController prefab = Make<QCMAnswerController>("Answer");
        prefab.toggle = prefab.gameObject.AddComponent<Toggle>();
        prefab.answerText = Activate(Make<Text>("Text", prefab));
        prefab.correctHighlight = Make<Image>("Good", prefab).gameObject;
        prefab.badHighlight = Make<Image>("Bad", prefab).gameObject;
        Engine.MakeAsset(prefab.gameObject);
        Activate(prefab);

        ScreenQCMController quiz = Make<ScreenQCMController>();
        quiz.quizzID = "quiz";
        quiz.questions = questions;
        quiz.answerPrefab = prefab;
        quiz.voiceOverController = voices;
        // The buttons call the quiz's own methods, so Click(validate) takes the same path a
        // player's click would.
        quiz.validateAnswerBtn = Btn(quiz.Validate);
        quiz.nextQuestionBtn = Btn(quiz.GotoNextQuestion);
        quiz.questionDisplay = Activate(Make<Text>("Question", quiz));
        quiz.questionPanelCanvasGroup = Activate(Make<CanvasGroup>("Panel", quiz));
        quiz.questionPanel = quiz.questionPanelCanvasGroup.gameObject;
        // The answers panel sits under the question panel, so the two canvas groups nest as in the
        // screen.
        quiz.answersPanelCanvasGroup = Activate(Make<CanvasGroup>("Answers", quiz.questionPanelCanvasGroup));
        quiz.answerContainer = quiz.answersPanelCanvasGroup.transform;
        quiz.answerToggleGroup = Activate(Make<ToggleGroup>("Group", quiz));
        quiz.onQuestionsOver.AddListener(() => over++);
        Activate(quiz);
        // Play comes after all wiring, so the quiz starts with every reference set.
        Engine.Play();
        return quiz;
    }

    /// <summary>
    /// Returns the toggle so a test can check afterwards whether validation turned it off.
    /// </summary>
    private static Toggle Pick(ScreenQCMController quiz, int question, int answer)
    {
        Toggle toggle = quiz.questions[question].answers[answer].controller.toggle;
        Click(toggle);
        return toggle;
    }

    private static bool Marked(ScreenQCMController quiz, int question, int answer, bool good)
    {
        QCMAnswerController a = quiz.questions[question].answers[answer].controller;
        // Reads whichever highlight matches the good flag; true means that highlight object is
        // shown.
        return (good ? a.correctHighlight : a.badHighlight).activeSelf;
    }

    [Fact]
    public void MultipleChoiceQuiz_ValidatesAndStoresTheScore()
    {
        // Question 0 takes a single answer and only answer1 is right; question 1 takes several,
        // and answers 0 and 2 are right.
        var quiz = Quiz(Question(Type.SingleAnswer, true, false, true, false), Question(Type.MultipleAnswers, true, true, false, true));
        Button validate = quiz.validateAnswerBtn, next = quiz.nextQuestionBtn;
        Assert.Equal("question", quiz.questionDisplay.text);
        Assert.Equal("answer1", quiz.questions[0].answers[1].controller.answerText.text);
        // The preview button in play refreshes the answers it already has.
        quiz.DisplayFirstQuestion();
        // Still three children after the refresh, not six, so the refresh replaced the answers
        // instead of adding a second set.
        Engine.Step(0.1f);
        Assert.Equal(3, quiz.answerContainer.childCount);
        quiz.ReadFirstQuestion();
        Assert.Same(quiz.questions[0].questionVoiceOver[0].audio, sound.voiceSource.clip);

        // On a single-answer question the second pick turns the first off, so only the wrong
        // answer0 is on at validation.
        Toggle right = Pick(quiz, 0, 1), wrong = Pick(quiz, 0, 0);
        Assert.False(right.isOn);
        // The wrong pick is cleared and marked bad, and Validate stays locked until the retry
        // voice ends.
        Click(validate);
        Assert.False(wrong.isOn);
        Assert.True(Marked(quiz, 0, 0, false));
        Assert.False(validate.interactable);
        Assert.Same(quiz.questions[0].retryAnswerVoiceOver[0].audio, sound.voiceSource.clip);
        Assert.True(StepUntil(() => validate.interactable));

        // Right on the second try: the answers panel locks, Validate hides, and Next opens only
        // after the good voice.
        Pick(quiz, 0, 1);
        Click(validate);
        Assert.True(Marked(quiz, 0, 1, true));
        Assert.False(validate.gameObject.activeSelf);
        Assert.False(quiz.answersPanelCanvasGroup.interactable);
        Assert.Same(quiz.questions[0].goodAnswerVoiceOver[0].audio, sound.voiceSource.clip);
        Assert.False(next.interactable);
        Assert.True(StepUntil(() => next.interactable));

        Click(next);
        // One frame lets the second question's three answers replace the first's.
        Engine.Step(0.1f);
        Assert.Equal(3, quiz.answerContainer.childCount);
        Assert.True(validate.gameObject.activeSelf);
        Assert.Same(quiz.questions[1].questionVoiceOver[0].audio, sound.voiceSource.clip);

        // Two picks of three, one wrong: the retry keeps the right pick; the second miss reveals.
        Toggle kept = Pick(quiz, 1, 0);
        wrong = Pick(quiz, 1, 1);
        Click(validate);
        Assert.True(kept.isOn);
        Assert.False(wrong.isOn);
        Assert.True(StepUntil(() => validate.interactable));
        // Only the kept pick is still on, so the answer misses again; both right answers, 0 and 2,
        // are then marked and the bad voice plays.
        Click(validate);
        Assert.True(Marked(quiz, 1, 0, true));
        Assert.True(Marked(quiz, 1, 2, true));
        Assert.Same(quiz.questions[1].badAnswerVoiceOver[0].audio, sound.voiceSource.clip);
        Assert.True(StepUntil(() => next.interactable));
        Assert.Equal(0, over);
        Click(next);

        Assert.Equal(1, over);
        // One of the two questions ended right, so 1 / 2 = 0.5 is stored under the quizzID key.
        Assert.Equal(0.5f, PlayerManager.instance.playerAnswers["quiz"]);
        Assert.False(next.gameObject.activeSelf);
    }

    [Fact]
    public void MultipleChoiceQuiz_FadesThePanelAndGoesOnWithoutVoices()
    {
        // Two answers with only answer0 right, and a single try, so one miss ends this question.
        var first = Question(Type.SingleAnswer, false, true, false);
        first.nTriesAllowed = 1;
        var quiz = Quiz(first, Question(Type.SingleAnswer, false, true, false));
        // The Animator only records trigger names, so the test sets the alpha and calls the fade
        // callbacks itself.
        Animator panel = quiz.questionPanelAnimator = quiz.questionPanel.AddComponent<Animator>();

        // Out of tries at the first miss: without voices the panel fades out at once.
        Pick(quiz, 0, 1);
        Click(quiz.validateAnswerBtn);
        // Out of tries, the right answer is revealed and the fade trigger fires at once, with no
        // voice to wait for.
        Assert.True(Marked(quiz, 0, 0, true));
        Assert.Equal(new[] { "Fade10" }, panel.triggers);

        quiz.questionPanelCanvasGroup.alpha = 0;
        quiz.PanelFadeAt0();
        Assert.Equal(new[] { "Fade10", "Fade01" }, panel.triggers);
        // At the fade's low point nothing plays yet; the next question's voice and its answers
        // open only at PanelFadeAt1.
        Assert.False(SoundManager.IsVoicePlaying());
        quiz.questionPanelCanvasGroup.alpha = 1;
        quiz.PanelFadeAt1();
        Assert.Same(quiz.questions[1].questionVoiceOver[0].audio, sound.voiceSource.clip);
        Assert.True(quiz.answersPanelCanvasGroup.interactable);

        // The right answer to the last question without voices ends the quiz at once.
        Pick(quiz, 1, 0);
        Click(quiz.validateAnswerBtn);
        Assert.Equal(1, over);
        // Question 0 was missed and question 1 was right, so the score is again 1 / 2 = 0.5.
        Assert.Equal(0.5f, PlayerManager.instance.playerAnswers["quiz"]);
    }
}
