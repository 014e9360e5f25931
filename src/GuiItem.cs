using UnityEngine;

//базовый класс, содержит Start и Update вызывающие AfterStart и AfterUpdate
//чтобы в этих классах ничего переопределять 
//использую паттерн наследованием с переопределением методов

public class GuiItem : MonoBehaviour {
    /// <summary>
    /// Start and Update stay private so subclasses extend only through AfterStart and AfterUpdate,
    /// which keeps the call order fixed.
    /// </summary>
    private void Start() {
        this.AfterStart();
    }
    private void Update() {
        this.AfterUpdate();
    }

    //использую переопределяемый метод при наследовании, для обеспечения необходимого порядка срабатывания в классах
    protected virtual void AfterStart() {
    }
    protected virtual void AfterUpdate() {
    }
}
