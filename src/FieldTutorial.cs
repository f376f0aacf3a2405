/*
 * Steps through a tutorial: each ShowNextStep hides the previous step, shows the next one with its
 * localized tip and returns false. Once all steps are shown, it hides this object and returns
 * true, so three steps need four calls.
 */
using UnityEngine;

public class FieldTutorial : MonoBehaviour {

	public TutorialStepObject[] Steps;
	public LangElement PostMessage = LangElement.tutor_end;

	private int _currentStep;

	public bool ShowNextStep()
	{
		if (_currentStep < Steps.Length)
		{
			if (_currentStep>0)
			{
				Steps[_currentStep - 1].Root.SetActive(false);
			}

			Steps[_currentStep].Root.SetActive(true);
			Steps[_currentStep].TextMesh.Text = LangManager.GetText(Steps[_currentStep].Tip);
			Steps[_currentStep].TextMesh.Commit();
			
			_currentStep++;
			return false;

		}else
		{
			this.gameObject.SetActive(false);
			return true;
		}
	
    }
}

[System.Serializable]
public class TutorialStepObject
{
	public GameObject Root;
	public TextMeshController TextMesh;
	public LangElement Tip;
}
